<%@ Page Language="C#" %>
<%@ Register TagPrefix="SpPrint" Namespace="ZenvaVo" Assembly="SpPrint" %>
<html>
<head runat="server"><title></title></head>
<body>
<SpPrint:ListPrintViewControl runat="server" />
</body>
</html>

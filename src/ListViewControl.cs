/*
 * Renders one list view as HTML at render time, using the list and view ids set by
 * ListPrintViewControl. It removes the row limit, and for Full it strips any single- or
 * double-quoted Scope attribute before appending RecursiveAll.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.WebControls;
using System.Web;
using System.Text.RegularExpressions;

namespace ZenvaVo
{
	public class ListViewControl : WebControl
	{
		public Guid ListId;
		public Guid ViewId;
		public PrintType PrintType;

		protected override void Render(HtmlTextWriter writer)
		{
			try
			{
				var list = SPContext.Current.Web.Lists[ListId];
				var query = new SPQuery(list.Views[ViewId]);
				// Raising the limit to uint.MaxValue lets every matching item render, not just the
				// view's page size.
				query.RowLimit = uint.MaxValue;

				// Only Full sets RecursiveAll in place of the view's own scope; Default and
				// CurrentFolder keep it.
				if (PrintType == PrintType.Full)
					query.ViewAttributes = Regex.Replace(query.ViewAttributes ?? "", @"\s*Scope=(['""])\w*\1", "") + " Scope='RecursiveAll'";

				writer.Write(list.RenderAsHtml(query));
			}
			catch (Exception ex)
			{
				writer.Write("Failed during ListViewControl.Render: " + HttpUtility.HtmlEncode(ex.ToString()));
			}
		}
	}
}

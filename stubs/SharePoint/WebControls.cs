// Stand-in for SharePoint's web controls and web parts: SharePoint is the host program and can't be had here.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    public class SPCalendarDataSource
    {
        public SPList List { get; set; }
        public SPView View { get; set; }
    }

    /// <summary>
    /// Renders its view type, its date and the titles of the events that DataBind took from its
    /// data source's list.
    /// </summary>
    public class SPCalendarView : WebControl
    {
        private SPList _list;

        public string ListName { get; set; }
        public string DisplayItemFormUrl { get; set; }
        public string ViewType { get; set; }
        public string SelectedDate { get; set; }
        public SPCalendarDataSource DataSource { get; set; }

        public override void DataBind()
        {
            _list = DataSource.List;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<h2>{0} {1}</h2>", HttpUtility.HtmlEncode(ViewType), HttpUtility.HtmlEncode(SelectedDate));
            if (_list != null)
                foreach (var item in _list.Items)
                    writer.Write("<p>{0}</p>", HttpUtility.HtmlEncode(item.Title));
        }
    }

    /// <summary>
    /// A menu entry: a link with its image and text.
    /// </summary>
    public class MenuItemTemplate : WebControl
    {
        public string Text { get; set; }
        public string ImageUrl { get; set; }
        public string ClientOnClickNavigateUrl { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<a href=\"{0}\"><img src=\"{1}\" />{2}</a>\n", ClientOnClickNavigateUrl, ImageUrl, HttpUtility.HtmlEncode(Text));
        }
    }

    /// <summary>
    /// A submenu: its image and text, then its child entries.
    /// </summary>
    public class SubMenuTemplate : WebControl
    {
        public string Text { get; set; }
        public string ImageUrl { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div><img src=\"{0}\" />{1}\n", ImageUrl, HttpUtility.HtmlEncode(Text));
            RenderChildren(writer);
            writer.Write("</div>\n");
        }
    }
}

namespace Microsoft.SharePoint.WebPartPages
{
    /// <summary>
    /// A list view web part: ListName and ViewGuid are GUID strings; Toolbar holds the menu
    /// controls.
    /// </summary>
    public class ListViewWebPart : WebControl
    {
        public ListViewWebPart()
        {
            Controls.Add(Toolbar);
        }

        public string ListName { get; set; }
        public string ViewGuid { get; set; }
        public Control Toolbar { get; } = new Control();
    }
}

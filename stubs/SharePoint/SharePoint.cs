// Stand-in for SharePoint, the host program, which can't be had here: the members that SpPrint
// calls, and what the example and the tests need to fill a site.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// The site of this application domain; the host sets it.
    /// </summary>
    public class SPContext
    {
        public static SPContext Current { get; set; }
        public SPWeb Web { get; set; }
    }

    public class SPWeb
    {
        public SPListCollection Lists { get; } = new SPListCollection();
    }

    /// <summary>
    /// Lists by id; an unknown id throws.
    /// </summary>
    public class SPListCollection : Dictionary<Guid, SPList>
    {
    }

    public enum PAGETYPE
    {
        PAGE_DISPLAYFORM
    }

    public class SPForm
    {
        public string ServerRelativeUrl { get; set; }
    }

    public class SPView
    {
        public uint RowLimit { get; set; }
        public string ViewAttributes { get; set; }
    }

    /// <summary>
    /// An item; a folder holds items of its own.
    /// </summary>
    public class SPListItem
    {
        public string Title { get; set; }
        public List<SPListItem> Items { get; } = new List<SPListItem>();
    }

    public class SPQuery
    {
        public SPQuery(SPView view)
        {
            RowLimit = view.RowLimit;
            ViewAttributes = view.ViewAttributes;
        }

        public uint RowLimit { get; set; }
        public string ViewAttributes { get; set; }
    }

    public class SPList
    {
        public string Title { get; set; }
        public Guid TemplateFeatureId { get; set; }
        /// <summary>
        /// Views by id; an unknown id throws.
        /// </summary>
        public Dictionary<Guid, SPView> Views { get; } = new Dictionary<Guid, SPView>();
        public Dictionary<PAGETYPE, SPForm> Forms { get; } = new Dictionary<PAGETYPE, SPForm>();
        public List<SPListItem> Items { get; } = new List<SPListItem>();

        /// <summary>
        /// A table of the items' titles, at most RowLimit rows: the top level (a folder is one
        /// row), or with Scope='RecursiveAll' every item in every folder. The view attributes
        /// must be well-formed XML attributes.
        /// </summary>
        public string RenderAsHtml(SPQuery query)
        {
            var recursive = (string) XElement.Parse("<View " + query.ViewAttributes + " />").Attribute("Scope") == "RecursiveAll";
            var html = new StringBuilder("<table>");
            foreach (var item in Rows(Items, recursive).Take((int) Math.Min(query.RowLimit, int.MaxValue)))
                html.Append("<tr><td>").Append(HttpUtility.HtmlEncode(item.Title)).Append("</td></tr>");
            return html.Append("</table>").ToString();
        }

        private static IEnumerable<SPListItem> Rows(IEnumerable<SPListItem> items, bool recursive)
        {
            return items.SelectMany(i => new[] { i }.Concat(recursive ? Rows(i.Items, true) : new SPListItem[0]));
        }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    internal static class NamespaceHolder
    {
    }
}

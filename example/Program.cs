using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Xml.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;

namespace ZenvaVo
{
    /// <summary>
    /// Plays SharePoint's part, and no more: fills a site, serves its list pages with the control
    /// that Elements.xml adds to their Actions menu, and serves the print page from
    /// TEMPLATE/LAYOUTS through the ASP.NET runtime. Prints the HTML of the page it is given.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            Console.Write(Start().Process(args.Length > 0 ? args[0] : ""));
        }

        /// <summary>
        /// The "/_layouts" application over bin/layouts: TEMPLATE/LAYOUTS's files and a bin/ with
        /// the built assemblies. Run from the project's root.
        /// </summary>
        public static Host Start()
        {
            var binDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var layouts = Path.Combine(binDirectory, "layouts");
            Directory.CreateDirectory(Path.Combine(layouts, "bin"));
            foreach (var file in Directory.GetFiles("TEMPLATE/LAYOUTS"))
                File.Copy(file, Path.Combine(layouts, Path.GetFileName(file)), true);
            foreach (var file in Directory.GetFiles(binDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
                File.Copy(file, Path.Combine(layouts, "bin", Path.GetFileName(file)), true);
            return (Host) ApplicationHost.CreateApplicationHost(typeof (Host), "/_layouts", layouts);
        }
    }

    /// <summary>
    /// Lives in the application's domain, where SPContext.Current is, and fills the site there.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// The list pages, each with the id of its list.
        /// </summary>
        public static readonly Dictionary<string, Guid> ListPages = new Dictionary<string, Guid>();

        public Host()
        {
            FillSite();
        }

        /// <summary>
        /// A custom list of three items whose view shows two, a calendar of two events, and a
        /// document library, whose view has its own scope, with a file at the top and a folder
        /// holding another.
        /// </summary>
        public static void FillSite()
        {
            var web = new SPWeb();
            ListPages.Clear();
            AddList(web, "/Lists/Tasks/AllItems.aspx", "Tasks", new Guid("00bfea71-de22-43b2-a848-c05709900100"), 2, "Write the plan", "Check the plan", "Ship");
            AddList(web, "/Lists/Calendar/calendar.aspx", "Calendar", ListPrintViewControl.CalendarTemplateFeatureId, 30, "Team meeting", "Release day")
                .Forms[PAGETYPE.PAGE_DISPLAYFORM] = new SPForm { ServerRelativeUrl = "/Lists/Calendar/DispForm.aspx" };
            var library = AddList(web, "/Shared Documents/Forms/AllItems.aspx", "Shared Documents", ListPrintViewControl.DocLibTemplateFeatureId, 30, "Budget.xlsx", "Reports");
            library.Items[1].Items.Add(new SPListItem { Title = "Report 2026.docx" });
            library.Views.Values.First().ViewAttributes = "Scope=\"Default\"";
            SPContext.Current = new SPContext { Web = web };
        }

        private static SPList AddList(SPWeb web, string page, string title, Guid template, uint rowLimit, params string[] items)
        {
            var list = new SPList { Title = title, TemplateFeatureId = template };
            var number = ListPages.Count + 1;
            list.Views.Add(new Guid(number, 1, 0, new byte[8]), new SPView { RowLimit = rowLimit });
            list.Items.AddRange(items.Select(item => new SPListItem { Title = item }));
            ListPages[page] = new Guid(number, 0, 0, new byte[8]);
            web.Lists.Add(ListPages[page], list);
            return list;
        }

        /// <summary>
        /// The HTML of a list page or of the print page (~site/_layouts/SpPrint.Print.aspx?...).
        /// </summary>
        public string Process(string url)
        {
            var writer = new StringWriter();
            var path = url.Split('?')[0];
            var query = url.Substring(path.Length).TrimStart('?');
            Guid listId;
            if (path == "~site/_layouts/SpPrint.Print.aspx")
                HttpRuntime.ProcessRequest(new SimpleWorkerRequest("SpPrint.Print.aspx", query, writer));
            else if (ListPages.TryGetValue(path, out listId))
                ((IHttpHandler) ListPage(listId)).ProcessRequest(new HttpContext(new HttpRequest("", "http://localhost" + path, query), new HttpResponse(writer)));
            else
                return "Pages: " + string.Join(", ", ListPages.Keys) + ", and the links in their menus.\n";
            return writer.ToString();
        }

        /// <summary>
        /// A list page: a ListViewWebPart of the list and its view, with the control of
        /// Elements.xml's Actions menu CustomAction in its toolbar, as SharePoint puts it there.
        /// </summary>
        public static Page ListPage(Guid listId)
        {
            var action = XElement.Load("TEMPLATE/FEATURES/SpPrint/Elements.xml").Elements().First(a => (string) a.Attribute("GroupId") == "ActionsMenu");
            var control = Activator.CreateInstance((string) action.Attribute("ControlAssembly"), (string) action.Attribute("ControlClass")).Unwrap();
            var webPart = new ListViewWebPart { ListName = listId.ToString(), ViewGuid = SPContext.Current.Web.Lists[listId].Views.Keys.First().ToString() };
            webPart.Toolbar.Controls.Add((Control) control);
            var page = new Page();
            page.Controls.Add(webPart);
            return page;
        }
    }
}

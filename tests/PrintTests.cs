/*
 * Exercises the print menu and print page end to end through the example's Host, which serves list
 * pages and the print page from one shared site. The tests build URLs against the example's fixed
 * list and view ids and assert on the returned HTML. A few tests render controls directly in the
 * test's own domain instead of going through the host.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using Microsoft.SharePoint.WebPartPages;
using Xunit;

namespace ZenvaVo
{
    /// <summary>
    /// Runs the menu and the print page through the example, which serves the list pages and the
    /// print page as SharePoint does, over its site: Tasks (list 1), Calendar (list 2), Shared
    /// Documents (list 3).
    /// </summary>
    public class PrintTests
    {
        private const string PrintPage = "~site/_layouts/SpPrint.Print.aspx?";

        /// <summary>
        /// Because this is a static field, the application host starts once, and every test shares
        /// it and its site.
        /// </summary>
        private static readonly Host Host = StartExample();

        private static Host StartExample()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the build output until a folder holding TEMPLATE appears; trimming the
            // trailing slash makes GetDirectoryName yield the parent, not the same directory.
            while (!Directory.Exists(Path.Combine(root, "TEMPLATE")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            // Program.Start and Host.ListPage read TEMPLATE paths relative to the current
            // directory, so that directory must be the project root.
            Directory.SetCurrentDirectory(root);
            return Program.Start();
        }

        private static string Ids(int list)
        {
            // Matches AddList's ids: list 1 gives ListId=00000001-0000-0000-0000-000000000000 and
            // ViewId=00000001-0001-0000-0000-000000000000. The single padded digit only fits lists
            // 1 to 9.
            return string.Format("ListId=0000000{0}-0000-0000-0000-000000000000&ViewId=0000000{0}-0001-0000-0000-000000000000", list);
        }

        [Fact]
        public void ListMenuLinksToPrintPage()
        {
            var html = Host.Process("/Lists/Tasks/AllItems.aspx");
            Assert.Contains("<a href=\"" + PrintPage + Ids(1) + "&PageName=AllItems.aspx&PrintType=Default\"><img src=\"~site/_layouts/images/SpPrint.Printer.gif\" />Print list</a>", html);
        }

        [Fact]
        public void CalendarMenuCarriesPeriodAndDateWhenGiven()
        {
            var html = Host.Process("/Lists/Calendar/calendar.aspx?CalendarPeriod=Week&CalendarDate=12/13/2026");
            // The slashes in the date come back encoded as %2f in the link.
            Assert.Contains(Ids(2) + "&PageName=calendar.aspx&PrintType=Default&CalendarPeriod=Week&CalendarDate=12%2f13%2f2026\"", html);
            Assert.Contains("Print calendar", html);
            // With only a date given, the link carries CalendarDate and no CalendarPeriod.
            html = Host.Process("/Lists/Calendar/calendar.aspx?CalendarDate=1");
            Assert.Contains("&PrintType=Default&CalendarDate=1\"", html);
        }

        [Fact]
        public void LibraryMenuOffersCurrentFolderAndAllFolders()
        {
            var html = Host.Process("/Shared Documents/Forms/AllItems.aspx");
            Assert.Contains("<img src=\"~site/_layouts/images/SpPrint.Printer.gif\" />Print library", html);
            // The two library submenu entries have an empty image source; only the submenu itself
            // shows the printer image.
            Assert.Contains(Ids(3) + "&PageName=AllItems.aspx&PrintType=CurrentFolder\"><img src=\"\" />Print current folder", html);
            Assert.Contains(Ids(3) + "&PageName=AllItems.aspx&PrintType=Full\"><img src=\"\" />Print all folders", html);
        }

        [Fact]
        public void MenuAddsNothingWithoutListViewOrList()
        {
            // The host fills its site in the application domain, so this call sets
            // SPContext.Current for the test's own domain.
            Host.FillSite();
            var page = new Page();
            page.Controls.Add(new PrintMenuItem());
            // Random GUIDs name no list in the site, so this web part's menu item has no list to
            // find.
            var webPart = new ListViewWebPart { ListName = Guid.NewGuid().ToString(), ViewGuid = Guid.NewGuid().ToString() };
            webPart.Toolbar.Controls.Add(new PrintMenuItem());
            page.Controls.Add(webPart);
            var writer = new StringWriter();
            ((IHttpHandler) page).ProcessRequest(new HttpContext(new HttpRequest("", "http://localhost/a.aspx", ""), new HttpResponse(writer)));
            // Each PrintMenuItem renders only an empty span: one straight on the page, and one
            // inside the web part's span.
            Assert.Equal("<span></span><span><span></span></span>", writer.ToString());
        }

        [Fact]
        public void ListPrintsEveryItemThenThePrintScript()
        {
            var html = Host.Process(PrintPage + Ids(1) + "&PageName=AllItems.aspx&PrintType=Default");
            Assert.Matches(@"<title>\s*Tasks\s*</title>", html);
            Assert.Contains("<span><table><tr><td>Write the plan</td></tr><tr><td>Check the plan</td></tr><tr><td>Ship</td></tr></table></span>"
                            + "<script type=\"text/javascript\" language=\"javascript\">\nwindow.print();\r\n</script>", html);
        }

        [Fact]
        public void LibraryPrintsInsideFoldersOnlyForFull()
        {
            var full = Host.Process(PrintPage + Ids(3) + "&PageName=AllItems.aspx&PrintType=Full");
            // Full scope puts a folder's own row first, then its contents, in the order that Rows
            // walks them.
            Assert.Contains("<td>Reports</td></tr><tr><td>Report 2026.docx</td>", full);
            // The library view's Scope="Default" keeps both of these print types at the top level.
            foreach (var printType in new[] { "Default", "CurrentFolder" })
            {
                var html = Host.Process(PrintPage + Ids(3) + "&PageName=AllItems.aspx&PrintType=" + printType);
                Assert.Contains("<td>Reports</td>", html);
                Assert.DoesNotContain("Report 2026.docx", html);
            }
        }

        [Fact]
        public void CalendarPrintsAsCalendarOnlyFromCalendarPage()
        {
            var html = Host.Process(PrintPage + Ids(2) + "&PageName=calendar.aspx&PrintType=Default&CalendarPeriod=Week&CalendarDate=12%2f13%2f2026");
            Assert.Contains("<h2>week 12/13/2026</h2><p>Team meeting</p><p>Release day</p>", html);
            // From a page other than calendar.aspx, the calendar prints as a plain table of titles
            // rather than through SPCalendarView.
            html = Host.Process(PrintPage + Ids(2) + "&PageName=AllItems.aspx&PrintType=Default&CalendarPeriod=Week");
            Assert.Contains("<table><tr><td>Team meeting</td></tr><tr><td>Release day</td></tr></table>", html);
        }

        [Fact]
        public void MissingOrMalformedParametersPrintEncodedError()
        {
            // The cases are a malformed ListId, a missing PrintType and a PrintType in the wrong
            // case. Each one must show the exception inside the span that precedes the print
            // script.
            foreach (var query in new[] { "ListId=bad&ViewId=00000001-0001-0000-0000-000000000000&PrintType=Default", Ids(1), Ids(1) + "&PrintType=full" })
            {
                var html = Host.Process(PrintPage + query);
                Assert.Matches("<span>Failed during CreateChildControls\\(\\): System\\.[^<]*</span><script", html);
            }
            // The rejected value appears in the message with its quotes HTML-encoded.
            Assert.Contains("&#39;full&#39;", Host.Process(PrintPage + Ids(1) + "&PrintType=full"));
        }

        [Fact]
        public void HtmlControlsWriteTagOrStringVerbatim()
        {
            var writer = new HtmlTextWriter(new StringWriter());
            var generic = new HtmlGenericControl("p", "<b>raw</b>");
            generic.Attributes.Add("class", "x");
            generic.RenderControl(writer);
            new HtmlGenericControl("script").RenderControl(writer);
            new HtmlSimpleControl("<!-- a -->").RenderControl(writer);
            new HtmlSimpleControl(null).RenderControl(writer);
            // The inner string stays unencoded and each tag sits on its own line. An empty script
            // still gets its closing tag, and a null HtmlSimpleControl writes nothing.
            Assert.Equal("<p class=\"x\">\n<b>raw</b>\n</p>\n<script>\n</script>\n<!-- a -->", writer.InnerWriter.ToString());
        }
    }
}

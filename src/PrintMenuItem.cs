/*
 * Adds print entries to a list view's menu, linking to the print page that ListPrintViewControl
 * serves. Document libraries get a submenu with two entries: the current folder and the whole
 * folder tree. Calendars and other lists get a single item, and calendars also forward their
 * period and date. Each link carries the list id, view id, page name and a PrintType name that the
 * print page parses back.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.Utilities;
using SpPrint;

namespace ZenvaVo
{
    public class PrintMenuItem : WebControl
    {
        protected override void OnLoad(EventArgs e)
        {
            // Forces CreateChildControls to run during load, so the menu templates exist before
            // base.OnLoad and later stages run.
            EnsureChildControls();
            base.OnLoad(e);
        }

        protected override void CreateChildControls()
        {
            // An exception anywhere in this block is swallowed, so the page renders without any
            // print entries that were not yet added.
            try
            {
                // The menu only appears inside a ListViewWebPart; with no such ancestor, nothing
                // is added.
                var listViewWebPart = GetParentListView(this.Parent) as ListViewWebPart;
                if (listViewWebPart != null)
                {
                    // ListName must hold the list's Guid as text; any other text makes new Guid
                    // throw into the catch.
                    var listId = new Guid(listViewWebPart.ListName);
                    var list = SPContext.Current.Web.Lists[listId];

                    // Keeps only the last path segment; for example, "/Lists/Cal/calendar.aspx"
                    // gives "calendar.aspx", which the print page checks to pick its calendar
                    // branch.
                    var pageName = this.Page.Request.Path;
                    if (pageName.LastIndexOf('/') >= 0)
                    {
                        pageName = pageName.Substring(pageName.LastIndexOf('/') + 1);
                    }

                    // Extra parameters are appended to this suffix, each beginning with "&", so it
                    // joins directly after PrintType in the URL.
                    var query = "";

                    if (list.TemplateFeatureId == ListPrintViewControl.DocLibTemplateFeatureId)
                    {
                        
                        // submenu with options of which folder to print
                        var printMenuItem = new SubMenuTemplate { Text = ResourceStrings.MenuItemPrintDocLicTitle,ImageUrl = "~site/_layouts/images/SpPrint.Printer.gif" };

                        // current folder only
                        var currentFolderMenuItem = new MenuItemTemplate { Text = ResourceStrings.MenuItemPrintFolderTitle, ClientOnClickNavigateUrl = BuildNavigateUrl(listViewWebPart.ListName, listViewWebPart.ViewGuid, pageName, PrintType.CurrentFolder, query) };

                        // all sub-folders (recursiveAll)
                        var allFolderMenuItem = new MenuItemTemplate { Text = ResourceStrings.MenuItemPrintAllFolderTreeTitle, ClientOnClickNavigateUrl = BuildNavigateUrl(listViewWebPart.ListName, listViewWebPart.ViewGuid, pageName, PrintType.Full, query) };

                        printMenuItem.Controls.Add(currentFolderMenuItem);
                        printMenuItem.Controls.Add(allFolderMenuItem);

                        Controls.Add(printMenuItem);
                    }
                    else
                    {
                        var menuItem = new MenuItemTemplate { ImageUrl = "~site/_layouts/images/SpPrint.Printer.gif" };

                        if (list.TemplateFeatureId == ListPrintViewControl.CalendarTemplateFeatureId)
                        {
                            menuItem.Text = ResourceStrings.MenuItemPrintCalendarTitle;

                            // Forwarding the calendar's current period and date, URL-encoded,
                            // makes the print page show the same range the user is viewing.
                            var calendarPeriod = this.Page.Request.Params["CalendarPeriod"];
                            if (calendarPeriod != null)
                                query += "&CalendarPeriod=" + HttpUtility.UrlEncode(calendarPeriod);

                            var calendarDate = this.Page.Request.Params["CalendarDate"];
                            if (calendarDate != null)
                                query += "&CalendarDate=" + HttpUtility.UrlEncode(calendarDate);

                        }
                        else
                        {
                            menuItem.Text = ResourceStrings.MenuItemPrintListTitle;
                        }

                        // Calendars and ordinary lists both use PrintType.Default, so
                        // ListViewControl keeps the view's own scope.
                        menuItem.ClientOnClickNavigateUrl = BuildNavigateUrl(listViewWebPart.ListName, listViewWebPart.ViewGuid, pageName, PrintType.Default, query);

                        Controls.Add(menuItem);
                    }
                }
                
                base.CreateChildControls();
            }
            catch
            {
            }
        }

        private static string BuildNavigateUrl(string listId, string viewId, string pageName, PrintType printType,
                                               string query)
        {
            // For example, PrintType.Full with query "&CalendarDate=x" produces
            // "...&PrintType=Full&CalendarDate=x". The enum formats as its name, which Enum.Parse
            // on the print page reads back.
            return string.Format("~site/_layouts/SpPrint.Print.aspx?ListId={0}&ViewId={1}&PageName={2}&PrintType={3}{4}",
                                 listId, viewId, pageName, printType, query);
        }

        protected Control GetParentListView(Control c)
        {
            // Walks the Parent chain, starting with the given control itself, and returns the
            // first ListViewWebPart found, or null once the top is reached.
            if (c == null)
            {
                return null;
            }
            if (c is ListViewWebPart)
            {
                return c;
            }
            return GetParentListView(c.Parent);
        }
    }
}

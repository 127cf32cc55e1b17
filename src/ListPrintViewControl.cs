/*
 * Builds the print page body from query-string parameters. For a calendar list opened from
 * calendar.aspx, it binds an SPCalendarView to the requested view; for any other list, it adds a
 * ListViewControl that renders the view's rows. Render then writes those children and appends a
 * script calling window.print(), which opens the browser's print dialog. A failure while building
 * or rendering is written into the page as HTML-encoded exception text and is not rethrown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.Collections.Generic;

namespace ZenvaVo
{
    public class ListPrintViewControl : WebControl
    {
        /// <summary>
        /// Compared with a list's TemplateFeatureId here and in PrintMenuItem to choose calendar or
        /// document-library handling.
        /// </summary>
        public static Guid CalendarTemplateFeatureId = new Guid("00bfea71-ec85-4903-972d-ebe475780106");
        public static Guid DocLibTemplateFeatureId = new Guid("00bfea71-e717-4e80-aa17-d0c71b360101");

        private SPCalendarView _calendarView;

        private ListViewControl _listViewControl;

        protected override void CreateChildControls()
        {
            try
            {
                base.CreateChildControls();

                // new Guid throws on a missing or malformed ListId or ViewId. Enum.Parse is
                // case-sensitive, so "Full" parses, "full" throws, and a numeric string such as
                // "2" also parses. Any of these failures lands in the catch below.
                var listId = new Guid(Page.Request.Params["ListId"]);
                var viewId = new Guid(Page.Request.Params["ViewId"]);
                var printType = (PrintType) Enum.Parse(typeof (PrintType), Page.Request.Params["PrintType"]);

                var list = SPContext.Current.Web.Lists[listId];
                Page.Title = list.Title;

                // Both conditions must hold, so a calendar list printed from a page other than
                // calendar.aspx falls through to the plain list view branch.
                if (list.TemplateFeatureId == CalendarTemplateFeatureId && Page.Request.Params["PageName"] == "calendar.aspx")
                {
                    var dataSource = new SPCalendarDataSource
                                         {
                                             List = list,
                                             View = list.Views[viewId]
                                         };

                    _calendarView = new SPCalendarView
                                        {
                                            EnableViewState = true,
                                            ListName = listId.ToString(),
                                            Width = Unit.Percentage(100),
                                            DisplayItemFormUrl = list.Forms[PAGETYPE.PAGE_DISPLAYFORM].ServerRelativeUrl
                                        };

                    // CalendarPeriod is lowercased before it becomes ViewType, and CalendarDate is
                    // passed unchanged; an absent parameter leaves that property unset.
                    var calendarPeriod = Page.Request.Params["CalendarPeriod"];
                    if (calendarPeriod != null)
                        _calendarView.ViewType = calendarPeriod.ToLower();

                    var calendarDate = Page.Request.Params["CalendarDate"];
                    if (calendarDate != null)
                        _calendarView.SelectedDate = calendarDate;

                    _calendarView.DataSource = dataSource;
                    // Binding happens here, before the calendar is added to Controls, so its data
                    // is loaded during child-control creation.
                    _calendarView.DataBind();

                    Controls.Add(_calendarView);
                }
                else
                {
                    _listViewControl = new ListViewControl
                                           {
                                               EnableViewState = true,
                                               ListId = listId,
                                               ViewId = viewId,
                                               PrintType = printType
                                           };

                    Controls.Add(_listViewControl);
                }
            }
            catch (Exception ex)
            {
                // The exception text is HTML-encoded, so markup in the message shows as text and
                // does not change the page.
                var literalException = new LiteralControl
                                           {
                                               Text = "Failed during CreateChildControls(): " + HttpUtility.HtmlEncode(ex.ToString())
                                           };

                Controls.Add(literalException);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                // Writes this control's own tag and the child controls created in
                // CreateChildControls.
                base.Render(writer);

                // The script is rendered after the child output, so the list or calendar markup is
                // already written when the print call is emitted.
                var printFunctionHtmlControl = new HtmlGenericControl("script", "window.print();");
                printFunctionHtmlControl.Attributes.Add("type", "text/javascript");
                printFunctionHtmlControl.Attributes.Add("language", "javascript");
                printFunctionHtmlControl.RenderControl(writer);
            }
            catch (Exception ex)
            {
                // The format overload puts the encoded exception text in place of {0}.
                writer.Write("Failed, got exception: {0}", HttpUtility.HtmlEncode(ex.ToString()));
            }
        }
    }
}

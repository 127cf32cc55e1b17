/*
 * Renders an HTML element by tag name with its attributes, and writes an optional value verbatim
 * between the open and close tags; ListPrintViewControl uses it to emit its print script.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ZenvaVo
{
    public class HtmlGenericControl : HtmlControl
    {
        private string _value;

        public HtmlGenericControl(string tagName) : this(tagName, null)
        {
        }

        public HtmlGenericControl(string tagName, string value) : base(tagName)
        {
            _value = value;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteBeginTag(TagName);
            RenderAttributes(writer);
            writer.Write(">\n");
            // A null or empty value leaves only the newline after the opening tag.
            if (!string.IsNullOrEmpty(_value))
            {
                writer.Write(_value);
                writer.WriteLine();
            }
            writer.WriteEndTag(TagName);
            writer.WriteLine();
        }
    }
}

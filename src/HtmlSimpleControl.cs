/*
 * Writes a stored string straight into the output, with no wrapping tag and no encoding; a null
 * string writes nothing.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ZenvaVo
{
    public class HtmlSimpleControl : HtmlControl
    {
        private string _comment;

        public HtmlSimpleControl(string comment)
        {
            _comment = comment;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (_comment != null)
            {
                writer.Write(_comment);
            }
        }
    }
}

using System.ComponentModel;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// The tool tip of the axis editor pages (034), made as the designer makes a ToolTip.
    /// </summary>
    public class TooltipEx : ToolTip
    {
        public TooltipEx()
        {
        }

        public TooltipEx(IContainer container)
            : base(container)
        {
        }
    }
}

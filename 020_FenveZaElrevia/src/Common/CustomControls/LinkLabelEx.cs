using System.Windows.Forms;

namespace FenveZa.Elrevia.Common.CustomControls
{
    /// <summary>
    /// The link label of the monitor views (057, 059); its callers use only LinkLabel's members.
    /// </summary>
    public class LinkLabelEx : LinkLabel
    {
    }
}

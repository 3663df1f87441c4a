using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// An empty strip that keeps a small gap between controls docked one above the other (058
    /// puts one between each value panel and the scope below it).
    /// </summary>
    public class VerticalSpacerPanel : Panel
    {
        public VerticalSpacerPanel()
        {
            Height = 6;
            TabStop = false;
        }
    }
}

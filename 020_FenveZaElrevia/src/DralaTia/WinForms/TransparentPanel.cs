using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// A panel that draws no background, so that what lies below it stays visible: 047 lays one over
    /// an I/O module tile to catch its drag and drop.
    /// </summary>
    public class TransparentPanel : Panel
    {
        private const int WS_EX_TRANSPARENT = 0x20;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= WS_EX_TRANSPARENT;
                return createParams;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}

// Stand-in for the host platform: the DPI adapter scales a control by the screen's DPI against the 96 DPI
// its layout was made for (at 96 DPI it is left as it is).
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5B0E8C31-7A52-4C0B-9E43-2D7F61A8C904}")]
    public class DpiAdapter : IDpiAdapter
    {
        public void AdaptControl(Control control)
        {
            float factor;
            using (Graphics g = control.CreateGraphics())
                factor = g.DpiX / 96f;
            if (factor != 1f)
                control.Scale(new SizeF(factor, factor));
        }
    }
}

using System.Drawing.Text;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Common.CustomControls
{
    /// <summary>
    /// A label that draws its text with a chosen rendering hint (027, 034, 057, 059, 060).
    /// </summary>
    public class LabelEx : Label
    {
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.SystemDefault;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }
}

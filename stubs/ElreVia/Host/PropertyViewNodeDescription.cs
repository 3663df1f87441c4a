// Stand-in for the host platform: the cell of the property view that the view hands to a property's editor (its value,
// where it lies, and how it is drawn).
using System.Drawing;
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.Host
{
    public class PropertyViewNodeDescription : IPropertyViewNodeDescription2
    {
        public object Value { get; set; }

        public Rectangle Bounds { get; set; } = new Rectangle(0, 0, 300, 22);

        /// <summary>The bounds of the whole view the cell lies in.</summary>
        public Rectangle ViewBounds { get; set; } = new Rectangle(0, 0, 600, 400);

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        public Color ForeColor { get; set; } = SystemColors.WindowText;

        public Color BackColor { get; set; } = SystemColors.Window;

        public System.Windows.Forms.HorizontalAlignment Alignment { get; set; }
    }
}

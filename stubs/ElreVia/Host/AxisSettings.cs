// Stand-in for the host platform: the settings of one axis of a trace diagram, as the trace configuration keeps them.
using System.Drawing;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Keeps axis settings in plain properties with fixed defaults; the style colours and the style
    /// font stay null until set.
    /// </summary>
    public class AxisSettings : IAxisSettings4
    {
        private readonly FontDesc _font = new FontDesc();

        public Color Color { get; set; } = Color.Black;

        public string Description { get; set; } = string.Empty;

        public bool DrawDescription { get; set; }

        public bool DrawGrid { get; set; }

        public IFontDesc Font => _font;

        public Color GridColor { get; set; } = Color.LightGray;

        public double MaxVal { get; set; } = 100.0;

        public double MinVal { get; set; }

        public EAxisScaleMode Mode { get; set; } = EAxisScaleMode.SlidingHistory;

        public double Range { get; set; } = 10000.0;

        public bool TickMarkFixedSpacing { get; set; }

        public double TickMarkFixedDistance { get; set; } = 10.0;

        public int TickMarkFixedSubdivisions { get; set; } = 1;

        public INamedStyleColor GridStyleColor { get; set; }

        public INamedFontDescription StyleFont { get; set; }

        public INamedStyleColor AxisStyleColor { get; set; }
    }
}

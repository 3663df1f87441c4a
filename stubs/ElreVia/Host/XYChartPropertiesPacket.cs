// Stand-in for the host platform: the properties of an XY chart, as the chart's configuration holds it (every value set by its configurator, here by a caller).
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.XYChart;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Holds an XY chart's properties as plain settable properties that store any value unchecked.
    /// Axes and Curves start as empty arrays and each string empty, while colors and the gradient
    /// stay null until a caller sets them.
    /// </summary>
    public class XYChartPropertiesPacket : IXYChartPropertiesPacket2
    {
        public EXYUpdateType UpdateType { get; set; }

        public string VariableUpdate { get; set; } = string.Empty;

        public string AutoUpdEnaVariable { get; set; } = string.Empty;

        public string MainCursorPosVariable { get; set; } = string.Empty;

        public string VariableElement { get; set; } = string.Empty;

        public IXYChartPropertiesAxis[] Axes { get; set; } = new IXYChartPropertiesAxis[0];

        public IXYChartPropertiesCurve[] Curves { get; set; } = new IXYChartPropertiesCurve[0];

        public EXYBackgroundType BackgroundType { get; set; }

        public INamedStyleColor BackgroundStyleColor { get; set; }

        public INamedStyleColor BackgroundStyleSecondColor { get; set; }

        public int BackgroundAlphaColor { get; set; }

        public IXYGradientViewEx BackgroundGradient { get; set; }

        public string BackgroundImageID { get; set; } = string.Empty;

        public EXYBackgroundImageStyle BackgroundImageStyle { get; set; }

        public bool BackgroundUseImageTranspColor { get; set; }

        public INamedStyleColor BackgroundImageTranspColor { get; set; }

        public ECursorTypes MainCursorType { get; set; }

        public EPenStyle MainCursorLine { get; set; }

        public INamedStyleColor MainCursorStyleColor { get; set; }

        public EPenStyle SecondCursorLine { get; set; }

        public INamedStyleColor SecondCursorStyleColor { get; set; }

        public EGridTypes GridType { get; set; }

        public EPenStyle GridLine { get; set; }

        public INamedStyleColor GridStyleColor { get; set; }

        public EZeroLineTypes ZeroType { get; set; }

        public EPenStyle ZeroLineStyle { get; set; }

        public int ZeroLineWidth { get; set; }

        public INamedStyleColor ZeroStyleColor { get; set; }

        public bool GridBack { get; set; }
    }
}

// Stand-in for the host platform: an axis of an XY chart, as the chart's configuration holds it (every value set by its configurator, here by a caller).
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.XYChart;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Holds an XY chart axis's settings as plain settable properties with no checks. Every string
    /// starts empty and LevelLines an empty array, while colors, font and gradient stay null until
    /// a caller sets them.
    /// </summary>
    public class XYChartPropertiesAxis : IXYChartPropertiesAxis3
    {
        public string AxisName { get; set; } = string.Empty;

        public EXYAxisPosition AxisPosition { get; set; }

        public string VariableAxis { get; set; } = string.Empty;

        public bool Autoscale { get; set; }

        public INamedStyleColor AxisColor { get; set; }

        public EXYAxisBackgroundType BackgroundType { get; set; }

        public INamedStyleColor BackgroundStyleColor { get; set; }

        public int BackgroundAlphaColor { get; set; }

        public IXYGradientViewEx BackgroundGradient { get; set; }

        public string BackgroundImageID { get; set; } = string.Empty;

        public EXYBackgroundImageStyle BackgroundImageStyle { get; set; }

        public bool BackgroundUseImageTranspColor { get; set; }

        public INamedStyleColor BackgroundImageTranspColor { get; set; }

        public string LabelID { get; set; } = string.Empty;

        public int LabelRotation { get; set; }

        public IXYNamedFontDescription LabelFont { get; set; }

        public bool LabelUseColor { get; set; }

        public INamedStyleColor LabelColor { get; set; }

        public IXYChartPropertiesLevelLine[] LevelLines { get; set; } = new IXYChartPropertiesLevelLine[0];

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public int Options { get; set; }

        public string MinValueVar { get; set; } = string.Empty;

        public CvTypeOptions MinValueVarAttrib { get; set; }

        public string MaxValueVar { get; set; } = string.Empty;

        public CvTypeOptions MaxValueVarAttrib { get; set; }

        public double RotAngle { get; set; }

        public bool RotAligned { get; set; }

        public string TLNumRep { get; set; } = string.Empty;
    }
}

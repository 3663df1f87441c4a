// Stand-in for the host platform: an axis of an XY chart (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesAxis
    {
        string AxisName { get; }

        EXYAxisPosition AxisPosition { get; }

        string VariableAxis { get; }

        bool Autoscale { get; }

        INamedStyleColor AxisColor { get; }

        EXYAxisBackgroundType BackgroundType { get; }

        INamedStyleColor BackgroundStyleColor { get; }

        int BackgroundAlphaColor { get; }

        IXYGradientViewEx BackgroundGradient { get; }

        string BackgroundImageID { get; }

        EXYBackgroundImageStyle BackgroundImageStyle { get; }

        bool BackgroundUseImageTranspColor { get; }

        INamedStyleColor BackgroundImageTranspColor { get; }

        string LabelID { get; }

        int LabelRotation { get; }

        IXYNamedFontDescription LabelFont { get; }

        bool LabelUseColor { get; }

        INamedStyleColor LabelColor { get; }

        IXYChartPropertiesLevelLine[] LevelLines { get; }

        double MinValue { get; }

        double MaxValue { get; }

        int Options { get; }
    }
}

// Stand-in for the host platform: a curve of an XY chart with a filled area, index variables and array descriptions (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesCurve2 : IXYChartPropertiesCurve
    {
        EXYCurveFillingType ChartAreaFillingType { get; }

        bool ChartAreaUseFillColor { get; }

        INamedStyleColor ChartAreaFillStyleColor { get; }

        int ChartAreaFillAlphaColor { get; }

        IXYGradientViewEx ChartAreaFillGradient { get; }

        string DataIxMinValue { get; }

        CvTypeOptions DataIxMinValueAttrib { get; }

        string DataIxMaxValue { get; }

        CvTypeOptions DataIxMaxValueAttrib { get; }

        IXYChartPropertiesArrayDesc[] ArrayDescDataXVariable { get; }

        IXYChartPropertiesArrayDesc[] ArrayDescDataYVariable { get; }
    }
}

// Stand-in for the host platform: a curve of an XY chart, as the chart's configuration holds it (every value set by its configurator, here by a caller).
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.XYChart;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Holds an XY chart curve's settings as plain settable properties that store whatever a caller
    /// assigns, with no checks between related values such as the border pairs or array dimensions.
    /// Every string starts empty and both array descriptions start as empty arrays. Colors and the
    /// fill gradient stay null until set.
    /// </summary>
    public class XYChartPropertiesCurve : IXYChartPropertiesCurve2
    {
        public string CurveName { get; set; } = string.Empty;

        public string CurveVariable { get; set; } = string.Empty;

        public string AxisToUse { get; set; } = string.Empty;

        public EXYCurveChartType ChartType { get; set; }

        public int Priority { get; set; }

        public int HeapSize { get; set; }

        public string ReferenceCurveToUse { get; set; } = string.Empty;

        public INamedStyleColor ReferenceCurveColor { get; set; }

        public bool ChartUseLineColor { get; set; }

        public INamedStyleColor ChartLineStyleColor { get; set; }

        public EXYCurveLineType ChartLineLineType { get; set; }

        public int ChartLineLineWidth { get; set; }

        public EPenStyle ChartLineLineStyle { get; set; }

        public EXYPointType ChartLinePointType { get; set; }

        public EXYChartBarType ChartBarType { get; set; }

        public INamedStyleColor ChartBarStyleColorMain { get; set; }

        public INamedStyleColor ChartBarStyleColorAlt { get; set; }

        public INamedStyleColor ChartBarStyleColorBorder { get; set; }

        public string ValueVariable { get; set; } = string.Empty;

        public string DataXVariable { get; set; } = string.Empty;

        public string DataXVariableElement { get; set; } = string.Empty;

        public string DataXVariableBaseType { get; set; } = string.Empty;

        public int ArrayDimX { get; set; }

        public string DataYVariable { get; set; } = string.Empty;

        public string DataYVariableElement { get; set; } = string.Empty;

        public string DataYVariableBaseType { get; set; } = string.Empty;

        public int ArrayDimY { get; set; }

        public int LowerBorderX1 { get; set; }

        public int UpperBorderX1 { get; set; }

        public int LowerBorderX2 { get; set; }

        public int UpperBorderX2 { get; set; }

        public int LowerBorderY1 { get; set; }

        public int UpperBorderY1 { get; set; }

        public int LowerBorderY2 { get; set; }

        public int UpperBorderY2 { get; set; }

        public EXYCurveFillingType ChartAreaFillingType { get; set; }

        public bool ChartAreaUseFillColor { get; set; }

        public INamedStyleColor ChartAreaFillStyleColor { get; set; }

        public int ChartAreaFillAlphaColor { get; set; }

        public IXYGradientViewEx ChartAreaFillGradient { get; set; }

        public string DataIxMinValue { get; set; } = string.Empty;

        public CvTypeOptions DataIxMinValueAttrib { get; set; }

        public string DataIxMaxValue { get; set; } = string.Empty;

        public CvTypeOptions DataIxMaxValueAttrib { get; set; }

        public IXYChartPropertiesArrayDesc[] ArrayDescDataXVariable { get; set; } = new IXYChartPropertiesArrayDesc[0];

        public IXYChartPropertiesArrayDesc[] ArrayDescDataYVariable { get; set; } = new IXYChartPropertiesArrayDesc[0];
    }
}

// Stand-in for the host platform: a curve of an XY chart (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesCurve
    {
        string CurveName { get; }

        string CurveVariable { get; }

        string AxisToUse { get; }

        EXYCurveChartType ChartType { get; }

        int Priority { get; }

        int HeapSize { get; }

        string ReferenceCurveToUse { get; }

        INamedStyleColor ReferenceCurveColor { get; }

        bool ChartUseLineColor { get; }

        INamedStyleColor ChartLineStyleColor { get; }

        EXYCurveLineType ChartLineLineType { get; }

        int ChartLineLineWidth { get; }

        EPenStyle ChartLineLineStyle { get; }

        EXYPointType ChartLinePointType { get; }

        EXYChartBarType ChartBarType { get; }

        INamedStyleColor ChartBarStyleColorMain { get; }

        INamedStyleColor ChartBarStyleColorAlt { get; }

        INamedStyleColor ChartBarStyleColorBorder { get; }

        string ValueVariable { get; }

        string DataXVariable { get; }

        string DataXVariableElement { get; }

        string DataXVariableBaseType { get; }

        int ArrayDimX { get; }

        string DataYVariable { get; }

        string DataYVariableElement { get; }

        string DataYVariableBaseType { get; }

        int ArrayDimY { get; }

        int LowerBorderX1 { get; }

        int UpperBorderX1 { get; }

        int LowerBorderX2 { get; }

        int UpperBorderX2 { get; }

        int LowerBorderY1 { get; }

        int UpperBorderY1 { get; }

        int LowerBorderY2 { get; }

        int UpperBorderY2 { get; }
    }
}

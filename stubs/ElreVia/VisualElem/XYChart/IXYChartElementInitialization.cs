// Stand-in for the host platform: the XY chart's init provider as the chart's editor asks it (library names, run-time values of the chart's enumerations).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartElementInitialization
    {
        string ElemName { get; }

        string ElemStructName { get; }

        string AxisStructName { get; }

        string CurveStructName { get; }

        int GetEnumValueRT(EXYEnumForConversion useEnum, int value);

        int GetNumAxisOption();
    }
}

// Stand-in for the host platform: a value of the XY chart element's properties (the members the code generation names).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public enum EXYCurveLineType
    {
        Line,
        LineLow,
        LineHigh,
        OnlyPoints
    }
}

// Stand-in for the host platform: a value of the XY chart element's properties (the members the code generation names).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public enum EXYCodeGenPosition
    {
        VariableUpdate,
        VariableUpdateAutoEna,
        VariableCursorPos,
        VisuElementVariable,
        VisuAxisVariable,
        VisuCurveVariable,
        VisuAxisMin,
        VisuAxisMax,
        VisuCurveValueVariable,
        VisuCurveIndexMin,
        VisuCurveIndexMax,
        VisuCurveDataX,
        VisuCurveDataX_Element,
        VisuCurveDataY,
        VisuCurveDataY_Element
    }
}

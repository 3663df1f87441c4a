// Stand-in for the host platform: the bounds of one dimension of a curve's data array, as literals (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesArrayDesc
    {
        string LowerBorderLit { get; }

        string UpperBorderLit { get; }
    }
}

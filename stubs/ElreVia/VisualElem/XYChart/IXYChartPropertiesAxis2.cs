// Stand-in for the host platform: an axis of an XY chart with its limits from variables (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesAxis2 : IXYChartPropertiesAxis
    {
        string MinValueVar { get; }

        CvTypeOptions MinValueVarAttrib { get; }

        string MaxValueVar { get; }

        CvTypeOptions MaxValueVarAttrib { get; }
    }
}

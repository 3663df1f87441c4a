// Stand-in for the host platform: one version of a type node that holds a visualization.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualizationNode2 : IVisualizationNode
    {
    }
}

// Stand-in for the host platform: a type node that holds a visualization (a frame's reference).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualizationNode : ITypeNode
    {
        /// <summary>The name of the visualization referenced.</summary>
        string ReferencedVisualization { get; }
    }
}

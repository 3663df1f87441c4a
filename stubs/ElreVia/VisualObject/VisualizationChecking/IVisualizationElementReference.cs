// Stand-in for the host platform: an element the visualization checker found.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public interface IVisualizationElementReference
    {
        IVisualElem Element { get; }
    }
}

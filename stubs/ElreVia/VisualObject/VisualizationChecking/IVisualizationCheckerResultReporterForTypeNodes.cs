// Stand-in for the host platform: is also told each type node of an element; false skips the node's children.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public interface IVisualizationCheckerResultReporterForTypeNodes
    {
        bool TypeNodeFound(IVisualizationElementReference elemRef, ITypeNode node);
    }
}

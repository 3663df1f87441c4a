// Stand-in for the host platform: an expression found in the values of an element.
namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public interface IVisualizationElementExprementContext : IVisualizationExprementContext
    {
        IVisualizationElementReference ElementReference { get; }
    }
}

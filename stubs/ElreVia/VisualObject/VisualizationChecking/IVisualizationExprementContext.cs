// Stand-in for the host platform: where the visualization checker found an expression.
namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public interface IVisualizationExprementContext
    {
    }
}

// Stand-in for the host platform: an expression found among the variables of a trend, trace or chart element, at its
// position in the element's trace settings.
namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public class TraceVariableExperimentContext : IVisualizationElementExprementContext
    {
        public TraceVariableExperimentContext(IVisualizationElementReference elementReference, long nPosition)
        {
            ElementReference = elementReference;
            Position = nPosition;
        }

        public IVisualizationElementReference ElementReference { get; }

        public long Position { get; }
    }
}

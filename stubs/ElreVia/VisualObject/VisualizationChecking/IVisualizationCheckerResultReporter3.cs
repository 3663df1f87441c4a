// Stand-in for the host platform: is also told each expression (variable use) and each frame's visualization found.
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public interface IVisualizationCheckerResultReporter3 : IVisualizationCheckerResultReporter
    {
        void ExprementFound(IVisualizationExprementInfo expr, IVisualizationExprementContext ctx);

        void FrameVisualizationReferenceInfoFound(IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo);
    }
}

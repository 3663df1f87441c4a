// Stand-in for the host platform: is told what the visualization checker finds.
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public interface IVisualizationCheckerResultReporter
    {
        void MessageNotification(IMessage msg);

        void ElementFound(IVisualizationElementReference veref);
    }
}

// Stand-in for the host platform: a visualization of converted code that the host runs, with the plug-in's data for it.
using _3S.ElreVia.VisuGenerated;

namespace _3S.ElreVia.Host
{
    public class GeneratedVisualization : IVisualizationInstance
    {
        public GeneratedVisualization(object visualizationData)
        {
            VisualizationData = visualizationData;
        }

        public object VisualizationData { get; }
    }
}

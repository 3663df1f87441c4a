// Stand-in for the host platform: the arguments the host hands over to make a visualization's converted code.
using System;
using _3S.ElreVia.VisuGenerated;

namespace _3S.ElreVia.Host
{
    public class VisualisationFactoryCreateArguments : IVisualisationFactoryCreateArguments
    {
        public VisualisationFactoryCreateArguments(Guid visuSearchApplication, IVisualizationInstance visualizationInstance)
        {
            VisuSearchApplication = visuSearchApplication;
            VisualizationInstance = visualizationInstance;
        }

        public IVisualizationInstance VisualizationInstance { get; }

        public Guid VisuSearchApplication { get; }
    }
}

// Stand-in for the host platform: what the host hands over to make (parts of) a visualization of converted code.
using System;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisualisationFactoryCreateArguments
    {
        IVisualizationInstance VisualizationInstance { get; }

        /// <summary>The application in which the visualization's variables are looked up.</summary>
        Guid VisuSearchApplication { get; }
    }
}

// Stand-in for the host platform: a visualization of converted code that runs in the host.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisualizationInstance
    {
        /// <summary>The data the plug-in keeps for the visualization.</summary>
        object VisualizationData { get; }
    }
}

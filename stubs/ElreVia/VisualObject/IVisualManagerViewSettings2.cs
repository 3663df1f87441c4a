// Stand-in for the host platform: the settings of a visual manager, with the visualization mode of older compilers.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings2 : IVisualManagerViewSettings
    {
        /// <summary>Whether the visualizations run in the controller's program only (no target or web client).</summary>
        bool InternalVisualization { get; }
    }
}

// Stand-in for the host platform: a client of the visualizations below a visual manager (a target, web or remote display).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualizationClientObject : IObject
    {
        /// <summary>Whether the client needs the visualization downloaded to the controller.</summary>
        bool RequiresDownloadedVisualization { get; }
    }
}

// Stand-in for the host platform: the visualisation manager of an application.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerObject : IObject
    {
        /// <summary>The manager's settings of the visualizations below the application.</summary>
        IVisualManagerViewSettings ViewSettings { get; }
    }
}

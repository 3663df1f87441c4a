// Stand-in for the host platform: the target visualization below the visual manager.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualObject
{
    public interface ITargetVisualizationObject : IObject
    {
        ITargetVisualizationViewSettings ViewSettings { get; }
    }
}

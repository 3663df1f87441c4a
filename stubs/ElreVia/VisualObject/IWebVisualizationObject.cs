// Stand-in for the host platform: the web visualization below the visual manager.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualObject
{
    public interface IWebVisualizationObject : IObject
    {
        ICommonVisualizationClientViewSettings ViewSettings { get; }
    }
}

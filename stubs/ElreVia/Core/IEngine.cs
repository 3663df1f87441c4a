// Stand-in for the host platform: one version of the Engine interface.
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Core
{
    public interface IEngine
    {
        IFrame Frame { get; }

        IResourceManager ResourceManager { get; }
    }
}

// Stand-in for the host platform: gives the hotkeys configured in an object.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualObject
{
    public interface IHotkeysConfigurationProvider
    {
        IHotkeysConfiguration GetHotkeysConfiguration(IObject obj);
    }
}

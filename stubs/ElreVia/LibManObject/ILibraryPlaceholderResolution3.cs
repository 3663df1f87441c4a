// Stand-in for the host platform: one version of the LibraryPlaceholderResolution interface: the
// library a placeholder resolves to under a device type's target settings.
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryPlaceholderResolution3 : ILibraryPlaceholderResolution
    {
        string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholder, string stRequiredLibrary, ref string stResolutionInfo);
    }
}

// Stand-in for the host platform: resolves library placeholders to library versions.
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryPlaceholderResolution
    {
        /// <summary>The library id the placeholder resolves to under the target settings (else the required library); a warning, if any.</summary>
        string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholder, string stRequiredLibrary, out string stWarning);
    }
}

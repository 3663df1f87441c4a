// Stand-in for the host platform: resolves a library placeholder under a device type's target
// settings: the library the setting library-management\placeholder-libraries\<placeholder> names,
// else the library the device requires for it ("Title, Version (Company)"); null: none.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{B303F5CE-75FF-4668-A777-7DA8DEBB449C}")]
    public class LibraryPlaceholderResolution : ILibraryPlaceholderResolution4
    {
        public string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholder, string stRequiredLibrary, ref string stResolutionInfo)
        {
            string stLibrary = targetSettings?.GetStringValue(@"library-management\placeholder-libraries\" + stPlaceholder, null);
            stResolutionInfo = string.IsNullOrEmpty(stLibrary) ? "required library" : "target settings";
            return string.IsNullOrEmpty(stLibrary) ? (string.IsNullOrEmpty(stRequiredLibrary) ? null : stRequiredLibrary) : stLibrary;
        }

        /// <summary>The same resolution; the stand-in gives no warning.</summary>
        string ILibraryPlaceholderResolution.ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholder, string stRequiredLibrary, out string stWarning)
        {
            stWarning = null;
            string stResolutionInfo = null;
            return ResolvePlaceholder(targetSettings, stPlaceholder, stRequiredLibrary, ref stResolutionInfo);
        }
    }
}

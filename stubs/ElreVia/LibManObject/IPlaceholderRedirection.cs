// Stand-in for the host platform: the library a library manager resolves a placeholder to, set by
// a plug-in in place of the default resolution.
namespace _3S.ElreVia.LibManObject
{
    public interface IPlaceholderRedirection
    {
        void SetRedirectedPlaceholderResolution(string stPlaceholder, string stLibrary);
    }
}

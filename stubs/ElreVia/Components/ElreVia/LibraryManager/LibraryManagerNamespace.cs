// Stand-in for the host platform: the library-manager component namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.Components.ElreVia.LibraryManager
{
    internal static class LibraryManagerNamespace
    {
    }
}

// Stand-in for the host platform: one version of the LibraryPlaceholderResolution interface.
namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryPlaceholderResolution4 : ILibraryPlaceholderResolution3
    {
    }
}

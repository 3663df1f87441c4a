// Stand-in for the host platform: resolves library placeholders to library versions.
namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryPlaceholderResolution
    {
    }
}

// Stand-in for the host platform: one version of the LibraryLoader interface.
namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryLoader14 : ILibraryLoader10
    {
        event System.EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;
    }
}

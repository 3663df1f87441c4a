// Stand-in for the host platform: the installed libraries.

namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
        IManagedLibraryRepository[] GetAllRepositories();
    }
}

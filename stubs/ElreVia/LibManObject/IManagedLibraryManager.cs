// Stand-in for the host platform: the managed library repositories.

namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
        IManagedLibraryRepository[] GetAllRepositories();
    }
}

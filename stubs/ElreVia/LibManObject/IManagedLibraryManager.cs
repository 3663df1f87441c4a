// Stand-in for the host platform: the managed library repository.

namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
    }
}

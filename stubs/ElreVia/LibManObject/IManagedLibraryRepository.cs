// Stand-in for the host platform: a managed library repository.

namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibraryRepository
    {
        string Name { get; }

        string RootFolder { get; }
    }
}

// Stand-in for the host platform: loads the libraries of an application (one version of the interface).
namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryLoader10
    {
    }
}

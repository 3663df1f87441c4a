// Stand-in for the host platform: one version of the LibManItem interface: a system library or
// not, and the libraries it depends on.
namespace _3S.ElreVia.LibManObject
{
    public interface ILibManItem5 : ILibManItem
    {
        bool SystemLibrary { get; }

        ILibManItem[] GetDependencies();
    }
}

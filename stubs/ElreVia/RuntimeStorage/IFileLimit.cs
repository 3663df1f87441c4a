// Stand-in for the host platform: the limit of a runtime storage file.
namespace _3S.ElreVia.RuntimeStorage
{
    public interface IFileLimit
    {
        FileLimit Type { get; }
    }
}

// Stand-in for the host platform: an open project.
namespace _3S.ElreVia.Core
{
    public interface IProject
    {
        int Handle { get; }

        string Path { get; }
    }
}

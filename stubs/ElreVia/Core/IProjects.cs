// Stand-in for the host platform: the open projects.
namespace _3S.ElreVia.Core
{
    public interface IProjects
    {
        IProject PrimaryProject { get; }
    }
}

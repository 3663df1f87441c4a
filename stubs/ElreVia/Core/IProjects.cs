// Stand-in for the host platform: the open projects of the engine.
namespace _3S.ElreVia.Core
{
    public interface IProjects
    {
        IProject PrimaryProject { get; }
    }
}

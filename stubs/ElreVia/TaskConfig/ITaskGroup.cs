// Stand-in for the host platform: a task group of a task configuration.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskGroup
    {
    }
}

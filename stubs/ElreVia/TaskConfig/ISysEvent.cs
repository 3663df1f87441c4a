// Stand-in for the host platform: a system event of a task configuration.
namespace _3S.ElreVia.TaskConfig
{
    public interface ISysEvent
    {
    }
}

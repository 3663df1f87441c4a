// Stand-in for the host platform: what the target says of its tasks.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITargetTaskInfo
    {
    }
}

// Stand-in for the host platform: what the target says of its tasks (older form).
namespace _3S.ElreVia.TaskConfig
{
    public class TargetTaskInfo
    {
    }
}

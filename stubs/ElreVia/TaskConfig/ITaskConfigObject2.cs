// Stand-in for the host platform: one version of the TaskConfigObject interface.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject2 : ITaskConfigObject
    {
        ITargetTaskInfo GetITargetTaskInfo();
    }
}

// Stand-in for the host platform: one version of the TaskConfigObject interface.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject5 : ITaskConfigObject4
    {
        ITaskGroup[] GetTaskGroups();

        void SetTaskGroups(ITaskGroup[] taskGroups);

        ITaskGroup CreateTaskGroup();

        ITaskGroup GetTaskGroup(string stGroupname);
    }
}

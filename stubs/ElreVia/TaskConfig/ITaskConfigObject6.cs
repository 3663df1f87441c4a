// Stand-in for the host platform: one version of the TaskConfigObject interface.
using System;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject6 : ITaskConfigObject5
    {
        bool RegisterParentTasks(Guid[] parentTaskGuids, Guid guidDeviceApplication);

        bool UnregisterParentTasks();
    }
}

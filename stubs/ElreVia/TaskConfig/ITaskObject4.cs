// Stand-in for the host platform: one version of the TaskObject interface.
using System;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskObject4 : ITaskObject3
    {
        Guid TaskGuid { get; }

        string ParentSynchronTask { get; set; }
    }
}

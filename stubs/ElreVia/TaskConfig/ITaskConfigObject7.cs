// Stand-in for the host platform: one version of the TaskConfigObject interface.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject7 : ITaskConfigObject6
    {
        bool AddExternalEvent(string stExternalEventName);

        bool RemoveExternalEvent(string stExternalEventName);

        bool UseTaskGroups { get; }

        IList<Guid> ParentTasks { get; }
    }
}

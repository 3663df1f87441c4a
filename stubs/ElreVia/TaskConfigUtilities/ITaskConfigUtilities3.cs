// Stand-in for the host platform: edits the task configuration of the application that owns an object.
using System;

namespace _3S.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities3
    {
        /// <summary>Works on the application that owns the object.</summary>
        void Initialize(int nProjectHandle, Guid objectGuid);

        /// <summary>Works on the application that is, or owns, the object.</summary>
        void Initialize2(int nProjectHandle, Guid objectGuid);

        /// <summary>Calls the POU in the task of the name; the task is made (with the priority) when it does not exist.</summary>
        void AddTask(string stPou, string stTaskName, string stTaskGroup, int nPriority, bool bFreewheeling, bool bCreateTask);

        void RemovePou(string stPou, bool bRemoveEmptyTask);
    }
}

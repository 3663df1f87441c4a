// Stand-in for the host platform: the task configuration helpers.
using System;

namespace _3S.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities2
    {
        void AddTask(string stCall, string stTaskName, string stDescription, int nIntervalMs, bool bFlag1, bool bFlag2);
    }
}

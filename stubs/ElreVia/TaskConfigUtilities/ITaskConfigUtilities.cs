// Stand-in for the host platform: the task configuration helpers.
using System;

namespace _3S.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities
    {
        void Initialize(int nProjectHandle, Guid objectGuid);
    }
}

// Stand-in for the host platform: the task configuration of an application.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject : IObject
    {
        /// <summary>The tasks below the task configuration.</summary>
        ITaskObject[] Tasks { get; }

        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        ISystemEvent CreateSystemEvent();

        [Obsolete("DO NOT USE. Use GetITargetTaskInfo of ITaskConfigObject2 instead")]
        TargetTaskInfo GetTargetTaskInfo();

        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        ISystemEventList SystemEvents { get; }

        ITaskChecker Checker { get; }
    }
}

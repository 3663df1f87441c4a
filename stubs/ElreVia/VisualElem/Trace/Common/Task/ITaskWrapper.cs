// Stand-in for the host platform: a task the trace may sample in, as the trace configuration lists it.
using System;

namespace _3S.ElreVia.VisualElem.Trace.Common.Task
{
    public interface ITaskWrapper
    {
        string Name { get; }

        /// <summary>The task's cycle time in microseconds; null for a task that has none (not cyclic, or not found).</summary>
        ulong? GetTaskCycleTimeMicros(int nProjectHandle, Guid gdApplication);
    }
}

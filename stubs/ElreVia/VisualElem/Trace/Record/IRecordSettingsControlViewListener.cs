// Stand-in for the host platform: what the recording page of the trace configuration tells its controller.
using _3S.ElreVia.VisualElem.Trace.Common.Task;

namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public interface IRecordSettingsControlViewListener
    {
        void TaskChangedUpdateValues(ITaskWrapper task);

        void CycleStepChanged(ulong ulCycleStep);

        void AdditionalRuntimeBufferForNMillisecondsChanged(string stMilliseconds);
    }
}

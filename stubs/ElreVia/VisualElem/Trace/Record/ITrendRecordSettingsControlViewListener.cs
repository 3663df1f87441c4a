// Stand-in for the host platform: what the trend recording page tells its controller.
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.VisualElem.Trace.Common;

namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public interface ITrendRecordSettingsControlViewListener
    {
        void TrendRecordsettingTypeChanged(bool bUseInterval);

        void IntervalValueChanged(string stIntervalTime);

        void IntervalUnitChanged(ETimeUnits unit);

        void IntervalTaskPriorityChanged(string stTaskPriority);

        void MaxNumberOfVariablesChanged(string stMaxNumberOfVariables);

        void StoreEveryNMillisecondsChanged(string stStoreEveryNMilliseconds);

        void LimitChanged(FileLimit limit);

        void CountRecordsChanged(ulong ulCountRecords);

        void StorageSizeChanged(ulong ulSize);

        void StorageSizeUnitChanged(StorageSizeUnit unit);
    }
}

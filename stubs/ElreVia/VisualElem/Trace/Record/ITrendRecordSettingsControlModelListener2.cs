// Stand-in for the host platform: the trend recording page (interval, storage and its limits) as its controller fills it.
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.VisualElem.Trace.Common;

namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public interface ITrendRecordSettingsControlModelListener2 : IRecordSettingsControlModelListener
    {
        void ShowIntervalSettings(bool bVisible);

        void ShowIntervalTimeValue(uint uiTime);

        void ShowIntervalTimeUnit(ETimeUnits unit);

        void ShowIntervalTaskPriority(short iPriority);

        void ShowMaxNumberOfVariables(byte byMaxNumberOfVariables);

        void ShowStoreEveryNMilliseconds(uint uiMilliseconds);

        void ShowRadioNoLimit(bool bVisible);

        void SetEnabledInTrendStorage(EditorPositionTrendStorage ePosition, bool bEnabled);

        void ShowWarning(EditorPosition eEditorPosition, string stMessage);

        void CountRecordsChanged(ulong ulCountRecords);

        void StorageSizeChanged(ulong ulSize);

        void StorageSizeUnitChanged(StorageSizeUnit unit);
    }
}

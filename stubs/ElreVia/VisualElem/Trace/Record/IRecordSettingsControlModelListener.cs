// Stand-in for the host platform: the recording page of the trace configuration as its controller fills it.
using _3S.ElreVia.IECTextEditor;

namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public interface IRecordSettingsControlModelListener
    {
        void ShowError(EditorPosition eEditorPosition, string stMessage);

        void ShowTimeBetweenSamples(string stTime);
    }
}

// Stand-in for the host platform: the fields of the trend storage limits on the trend recording page.
namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public enum EditorPositionTrendStorage
    {
        MaximumStorageValue,
        MaximumStorageUnit,
        CountRecordsValue
    }
}

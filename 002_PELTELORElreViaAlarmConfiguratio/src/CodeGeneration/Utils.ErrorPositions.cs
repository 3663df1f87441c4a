namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal static partial class Utils
    {
        /// <summary>The error positions of the alarm storage's limit (its editor's fields).</summary>
        internal const EditorPosition ErrorIdAlarmStorageMaxRowCountExceeded = (EditorPosition)10;

        internal const EditorPosition ErrorIdAlarmStorageMaxStorageSizeExceeded = (EditorPosition)11;
    }

    /// <summary>The error positions that stand for a whole object of the alarm configuration.</summary>
    internal static class LmObjectTypeId
    {
        internal const EditorPosition AlarmGroup = (EditorPosition)12;
    }
}

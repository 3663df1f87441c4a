using _3S.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm storage kept in a database file on the PLC.</summary>
    public interface IDatabaseFileAlarmStorageObject : IAlarmStorageObject
    {
        /// <summary>The folder below the alarm folder on the PLC, or empty.</summary>
        string SubDirectory { get; set; }

        IFileLimit FileLimit { get; set; }
    }
}

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm configuration's generated arrays, as the alarm tables of the visualization name them.</summary>
    public interface IAlarmManagerToolkit2 : IAlarmManagerToolkit
    {
        /// <summary>The parts of a group's generated array names: before the group's name, after it for its alarms, after it for its events.</summary>
        void GetGeneratedArraySubstrings(out string stAlarmVariablePrefix, out string stAlarmStubSuffix, out string stEventStubSuffix);

        /// <summary>The generated array (of pointers) that holds the alarms of a group, in the GVL given.</summary>
        string GetGeneratedArrayName(IAlarmGroupObject alarmGroup, string stGeneratedAlarmGVL);
    }
}

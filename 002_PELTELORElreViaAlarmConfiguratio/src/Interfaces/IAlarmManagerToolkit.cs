using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>What other plug-ins (the visualization's alarm tables and banners) ask of the alarm configuration.</summary>
    public interface IAlarmManagerToolkit
    {
        /// <summary>
        /// The alarm groups of the application that a selection names: the marker "__All" for all of
        /// them, else their names separated by ','. Names of the form "device.group" (remote alarm
        /// groups) are left to the caller. Gives the error for names no group has (null if none).
        /// </summary>
        string DetermineAlarmGroups(string stAlarmGroups, IMetaObjectStub mosApplication, out IAlarmGroupObject[] alarmGroups, out bool bAllAlarmGroups);

        /// <summary>The alarm classes of the application that a selection names, as <see cref="DetermineAlarmGroups"/> does for groups.</summary>
        string DetermineAlarmClasses(string stAlarmClasses, IMetaObjectStub mosApplication, out IAlarmClassObject[] alarmClasses, out bool bAllAlarmClasses);

        /// <summary>The generated array (of pointers) that holds the alarms of a group in the alarm configuration's GVL.</summary>
        string GetGeneratedArrayName(IAlarmGroupObject alarmGroup);
    }
}

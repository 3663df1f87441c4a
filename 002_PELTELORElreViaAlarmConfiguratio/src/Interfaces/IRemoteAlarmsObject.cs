using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarms of other devices that this alarm configuration shows.</summary>
    public interface IRemoteAlarmsObject : IObject
    {
        IRemoteDevice[] RemoteDevices { get; }
    }

    /// <summary>A device whose alarms are shown here.</summary>
    public interface IRemoteDevice
    {
        IRemoteAlarmConfiguration AlarmConfiguration { get; }

        /// <summary>The device's name (its alarm groups and classes are named "device.name").</summary>
        string Name { get; }
    }

    /// <summary>What is known of a remote device's alarm configuration.</summary>
    public interface IRemoteAlarmConfiguration
    {
        int CountLatchVariables { get; }

        IRemoteAlarmClass[] AlarmClasses { get; }

        int CountAlarmMessages { get; }

        IRemoteAlarmGroup[] AlarmGroups { get; }
    }

    /// <summary>An alarm class of a remote device and the local class it is shown as.</summary>
    public interface IRemoteAlarmClass
    {
        string MappedLocalAlarmClass { get; }

        string Name { get; }
    }

    /// <summary>An alarm group of a remote device.</summary>
    public interface IRemoteAlarmGroup
    {
        string Name { get; }

        int CountAlarms { get; }
    }
}

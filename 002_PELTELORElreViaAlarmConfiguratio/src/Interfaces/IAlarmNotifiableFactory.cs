namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Offers one instance of each kind of notification.</summary>
    public interface IAlarmNotifiableFactory
    {
        IAlarmNotifiable[] SupportedInstances { get; }
    }
}

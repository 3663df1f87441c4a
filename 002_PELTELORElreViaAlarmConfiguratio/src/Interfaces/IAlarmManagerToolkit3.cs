namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm configuration's latch variables, as the alarm tables of the visualization size their storage.</summary>
    public interface IAlarmManagerToolkit3 : IAlarmManagerToolkit2
    {
        /// <summary>The number of latch variables every alarm has.</summary>
        int GetDefaultNumberLatchVars();
    }
}

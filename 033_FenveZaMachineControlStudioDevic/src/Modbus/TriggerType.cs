namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus
{
    /// <summary>
    /// Enumerates channel trigger types.
    /// </summary>
    public enum TriggerType : int
    {
        /// <summary>
        /// Cyclic trigger.
        /// </summary>
        CYCLIC = 5,

        /// <summary>
        /// Rising edge trigger.
        /// </summary>
        RISING_EDGE = 6
    }
}

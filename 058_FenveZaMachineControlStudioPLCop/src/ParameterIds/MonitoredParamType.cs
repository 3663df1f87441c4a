/*
 * Twelve kinds of monitored parameter, numbered 0 to 11 in declaration order because no values are
 * given.
 */
namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.ParameterIds
{
    public enum MonitoredParamType
    {
        DeviceState,
        PLCopenState,
        LinkState,
        DeviceError,
        PLCopenError,
        LinkStatusBits,
        MotionScope,
        MotionDetail,
        Trip,
        SubTrip,
        PLCopenControlState,
        /// <summary>
        /// Other is declared last, so its value is 11.
        /// </summary>
        Other
    }
}

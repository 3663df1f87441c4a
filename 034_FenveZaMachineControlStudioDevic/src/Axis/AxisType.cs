/*
 * Axis kinds that settings subclasses report, each with an explicit numeric value.
 */
namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis
{
    public enum AxisType
    {
        Encoder = 0,
        Virtual = 1,
        Drive = 2,
        Remote = 3
    }
}

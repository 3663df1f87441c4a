/*
 * Option enums for the WPF thermocouple module editor: module kind, input mode, fault action and
 * input type.
 */
namespace FenveZa.BririNia.Modules.Editors.WPF
{
    public enum ThermoModuleType
    {
        ThermoCoupleModule,
        RTD
    }

    public enum InputMode
    {
        Standard,
        Differential
    }

    public enum FaultAction
    {
        UseFaultValue,
        HoldLastState,
        LowLimit,
        HighLimit,
    }

    public enum InputType
    {
        Current,
        Voltage,
    }
}

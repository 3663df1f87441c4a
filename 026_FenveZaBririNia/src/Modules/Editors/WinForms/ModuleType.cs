/*
 * Module kinds for the WinForms editors: analog input or thermo input.
 */
namespace FenveZa.BririNia.Modules.Editors.WinForms
{
    public enum ModuleType
    {
        AnalogIn,
        ThermoIn
    }
}

using _3S.ElreVia.Core.Components;
// using FenveZa.AutoCode.Common; // library namespace that nothing here uses (no library declares it)
// using FenveZa.ElreVia.Plugins.Image; // namespace that nothing here uses
// using FenveZa.ElreVia.Plugins.ParameterObjectHandling; // library namespace that nothing here uses (no library declares it)
// using FenveZa.ElreVia.Plugins.ParameterTableManagement; // library namespace that nothing here uses (no library declares it)
// using FenveZa.Common.BasicParameterFile; // library namespace that nothing here uses (no library declares it)
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.Parameters.Values;
using System;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.CustomMenus.Helpers
{
    /// <summary>
    ///   Exposes helper methods for retrieving data related to ParameterDisplayFormat.
    /// </summary>
    public static class ParameterDisplayFormatHelper
    {
        /// <summary>
        ///   Given the display format from a BPF that has been deployed into the target, this outputs the DataType that should be used for the parameter in Custom Menus
        /// </summary>
        /// <param name="parameterDisplayFormat"> BPF information as to the display format </param>
        /// <param name="isStd"> True if the display format should be shown as an STD_INT, and allow flexible Storage Types. This only occurs if the Display Format is not Date, Time, String, IP Address, Slot or Binary </param>
        public static string GetRestrictedDataType(ParameterDisplayFormat parameterDisplayFormat, out bool isStd)
        {
            // isStd is assigned before the switch because an out parameter must be set on every
            // path.
            isStd = false;
            switch (parameterDisplayFormat)
            {
                case ParameterDisplayFormat.Date:
                case ParameterDisplayFormat.Time:
                case ParameterDisplayFormat.String:
                case ParameterDisplayFormat.IPAddress:
                case ParameterDisplayFormat.Slot:
                    return "DINT";
                case ParameterDisplayFormat.Binary:
                    return "UINT";
                default:
                    // Every other format, including Standard and values added later, becomes a
                    // flexible INT.
                    isStd = true;
                    return "INT";
            }
        }

        /// <summary>
        /// Keys are compared ordinally, so case and spacing must match exactly; for example "IP
        /// Address" needs its space. Slot has no string key here. The field is public and mutable,
        /// so any caller can change the shared map.
        /// </summary>
        public static Dictionary<string, ParameterDisplayFormat> DisplayFormats = new Dictionary<string, ParameterDisplayFormat>(StringComparer.Ordinal)
                                                                                  {
                                                                                      { "Standard", ParameterDisplayFormat.Standard },
                                                                                      { "String", ParameterDisplayFormat.String },
                                                                                      { "Binary", ParameterDisplayFormat.Binary },
                                                                                      { "Date", ParameterDisplayFormat.Date },
                                                                                      { "Time", ParameterDisplayFormat.Time },
                                                                                      { "IP Address", ParameterDisplayFormat.IPAddress }
                                                                                  };
    }
}

using System.ComponentModel;
using System.Windows;
using FenveZa.ElreVia.Plugins.Common.ImportExport.OptionStorageData;
using FenveZa.ElreVia.Plugins.Common.TypeEditors.ComboBox;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.ProjectBuilder.Model;
using FenveZa.MachineControlStudio.ProjectBuilder.Resolution;

namespace FenveZa.BririNia.StartUpParameters.Editors
{
    /// <summary>
    /// Only Decimal changes display in ParamDisplayValueConverter.
    /// </summary>
    public enum UserStartupParamValueFormat
    {
        /// <summary>
        /// The Description text is the label shown for each option.
        /// </summary>
        [Description("Hex")]
        Hex,

        [Description("Decimal")]
        Decimal,
    }
}

/*
 * Value formats for user startup parameters. Decimal makes ParamDisplayValueConverter choose
 * between the decimal and hex strings.
 */
using System.ComponentModel;
using System.Windows;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;

namespace FenveZa.BririNia.StartUpParameters.Editors
{
    public enum UserStartupParamValueFormat
    {
        [Description("Hex")]
        Hex,

        [Description("Decimal")]
        Decimal,
    }
}

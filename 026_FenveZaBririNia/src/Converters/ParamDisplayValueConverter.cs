/*
 * Multi-binding converter that chooses the text shown for a parameter value. It passes the display
 * value through, except when the row belongs to the user startup parameter list editor and its
 * format is Decimal; then it works from the decimal and hex strings instead.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using FenveZa.BririNia.StartUpParameters.Editors;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;

namespace FenveZa.BririNia.Converters
{
    internal class ParamDisplayValueConverter : IMultiValueConverter
    {
        private const string UserStartupParamEditor = "UserStartupParameterList";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expected slots are: 0 display value, 1 value format, 2 editor name, 3 decimal
            // string, 4 hex string. A display value that is not a string yields an empty string.
            if (values[0] is string displayValue)
            {
                if (values[2] is string editorName && editorName == UserStartupParamEditor)
                {
                    if (values[1] is UserStartupParamValueFormat valueFormat)
                    {
                        if (valueFormat == UserStartupParamValueFormat.Decimal)
                        {
                            if (values[3] is string decimalValue)
                            {
                                if (decimalValue.IsHexString())
                                {
                                    string hexValue = values[4] as string;

                                    // If the decimal string passes IsHexString but the hex string
                                    // is null or empty, the decimal string is returned instead.
                                    if (hexValue != null && hexValue != string.Empty)
                                    {
                                        return hexValue;
                                    }
                                }

                                return decimalValue;
                            }
                        }
                    }
                }
                return displayValue;
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

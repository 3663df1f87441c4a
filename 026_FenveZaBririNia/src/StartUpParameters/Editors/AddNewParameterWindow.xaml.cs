/*
 * Dialog that collects one startup parameter and checks it before closing. The constructor fills
 * the fields from the template, showing the index as four hex digits and the sub-index as two. OK
 * runs Validate, which sets the public properties and returns null only on success, so callers
 * read those properties after the dialog returns true. The data type list holds fixed type names;
 * a template type not among them leaves no type selected, and Validate then rejects the input.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using FenveZa.BririNia.DataTypes;
using FenveZa.BririNia.StartUpParameters.Parameters;

namespace FenveZa.BririNia.StartUpParameters.Editors
{
    /// <summary>
    /// Asks for a startup parameter's name, index, sub-index, data type and value, filled from the
    /// parameter given as a template (to add one like it, or to modify it).
    /// </summary>
    public partial class AddNewParameterWindow : Window
    {
        private static readonly string[] DataTypes =
            { "std:USINT", "std:SINT", "std:UINT", "std:INT", "std:UDINT", "std:DINT", "std:STRING", "array" };

        private readonly string[] _existingNames;
        private readonly CanStartupParameter _template;
        private readonly bool _modify;

        public string ParameterName { get; private set; }

        public int ParameterIndex { get; private set; }

        public ushort ParameterSubIndex { get; private set; }

        public string ParameterValue { get; private set; }

        public string ParameterDataType { get; private set; }

        /// <summary>True when OK was pressed with a value that differs from the template's.</summary>
        public bool ParameterModified { get; private set; }

        public AddNewParameterWindow(string[] existingNames, CanStartupParameter template, bool modify, UserStartupParamValueFormat valueFormat)
        {
            InitializeComponent();
            _existingNames = existingNames ?? new string[0];
            _template = template;
            _modify = modify;
            DataTypeComboBox.ItemsSource = DataTypes;
            DataTypeComboBox.SelectedIndex = 0;
            if (template != null)
            {
                NameTextBox.Text = template.Title;
                // Example: an index of 6656 shows as "0x1A00", and a sub-index of 3 shows as
                // "0x03".
                IndexTextBox.Text = "0x" + template.Index.ToString("X4");
                SubIndexTextBox.Text = "0x" + template.SubIndex.ToString("X2");
                DataTypeComboBox.SelectedItem = DataTypes.FirstOrDefault(d => string.Equals(d, template.DataType, StringComparison.OrdinalIgnoreCase));
                // The decimal form is shown only when the user's format asks for it and the
                // template has one; otherwise the stored value string is shown.
                ValueTextBox.Text = valueFormat == UserStartupParamValueFormat.Decimal && !string.IsNullOrEmpty(template.HexToDecimalValueString)
                    ? template.HexToDecimalValueString
                    : template.ValueString;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            string error = Validate(NameTextBox.Text.Trim(), IndexTextBox.Text, SubIndexTextBox.Text, DataTypeComboBox.SelectedItem as string, ValueTextBox.Text.Trim());
            // The message is cleared on success so no old error stays; setting DialogResult on a
            // window shown with ShowDialog closes it.
            ErrorTextBlock.Text = error ?? string.Empty;
            if (error == null)
            {
                DialogResult = true;
            }
        }

        private string Validate(string name, string index, string subIndex, string dataType, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "Enter a name.";
            }
            // The parameter being modified may keep its own name.
            if (_existingNames.Contains(name) && !(_modify && _template != null && name == _template.Title))
            {
                return $"A parameter named '{name}' exists already.";
            }
            bool hex;
            // The helper's out flag picks hex or decimal parsing for the string it returns.
            string indexStr = DataTypeHelper.GetValueString(index, out hex);
            // Hex parsing into an int reads eight digits as two's complement, so "FFFFFFFF" gives
            // -1; the lower bound catches that, as the upper bound catches values above 0xFFFF.
            if (!int.TryParse(indexStr, hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsedIndex) || parsedIndex < 0 || parsedIndex > 0xFFFF)
            {
                return "The index must be a number from 0 to 0xFFFF.";
            }
            string subIndexStr = DataTypeHelper.GetValueString(subIndex, out hex);
            // A ushort already excludes negative values, so only the upper bound of 0xFF needs a
            // check.
            if (!ushort.TryParse(subIndexStr, hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out ushort parsedSubIndex) || parsedSubIndex > 0xFF)
            {
                return "The sub-index must be a number from 0 to 0xFF.";
            }
            if (dataType == null || !DataTypeHelper.IsValidValue(dataType, value))
            {
                return $"'{value}' is not a value of the data type {dataType}.";
            }

            // The properties are set only after every check passes, so a failed OK leaves the
            // previous values in place.
            ParameterName = name;
            ParameterIndex = parsedIndex;
            ParameterSubIndex = parsedSubIndex;
            ParameterDataType = dataType;
            ParameterValue = value;
            // With no template, every parameter counts as modified; otherwise any field that
            // differs from the template's, compared exactly, sets the flag.
            ParameterModified = _template == null || name != _template.Title || parsedIndex != _template.Index
                || parsedSubIndex != _template.SubIndex || dataType != _template.DataType || value != _template.ValueString;
            return null;
        }
    }
}

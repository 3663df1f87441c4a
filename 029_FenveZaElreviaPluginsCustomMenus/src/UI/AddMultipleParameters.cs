/*
 * Dialog in which the user picks how many parameters of one storage type, data type and display
 * format the menu editor should add. Every change of storage or data type recomputes the
 * quantity's upper bound from two limits: the menu's free parameter slots, and the free count the
 * calculator keeps for that storage and data size. Parameters turns the selections back into enum
 * values and a display format.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FenveZa.Elrevia.Plugins.CustomMenus.DataTypes;
using FenveZa.Elrevia.Plugins.CustomMenus.Helpers;

namespace FenveZa.Elrevia.Plugins.CustomMenus.UI
{
    /// <summary>
    /// Asks for the storage type, data type, display format and number of the parameters that the
    /// editor adds at once. The number offered is at most what the menu's data type calculator
    /// still has room for in the chosen storage and data size, and what the menu has numbers for.
    /// </summary>
    public class AddMultipleParameters : Form
    {
        private readonly DataTypeCalculator _calculator;
        private readonly ICustomMenu _menu;
        private readonly ComboBox _storageType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "cboStorageType" };
        private readonly ComboBox _dataType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "cboDataType" };
        private readonly ComboBox _displayFormat = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "cboDisplayFormat" };
        /// <summary>
        /// The minimum of 0 lets the quantity show zero when no room is left.
        /// </summary>
        private readonly NumericUpDown _quantity = new NumericUpDown { Minimum = 0, Name = "upDownQuantity" };

        public AddMultipleParameters(DataTypeCalculator calculator, CustomMenuType menuType, ICustomMenu menu, bool ngaModule)
        {
            _calculator = calculator;
            _menu = menu;
            Text = Properties.Resources.CustomMenuEditor2_AddPlus;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(300, 170);

            // Items go in by position, and Parameters casts each selected index straight to its
            // enum, so item i of each string list stands for enum value i.
            _storageType.Items.AddRange(CustomParameter.StorageTypeStrings);
            _dataType.Items.AddRange(CustomParameter.DataTypeStrings);
            _displayFormat.Items.AddRange(ParameterDisplayFormatHelper.DisplayFormats.Keys.ToArray<object>());
            string[] labels = { "Storage type", "Data type", "Display format", "Quantity" };
            Control[] inputs = { _storageType, _dataType, _displayFormat, _quantity };
            for (int i = 0; i < inputs.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new System.Drawing.Point(10, 13 + 30 * i), AutoSize = true });
                inputs[i].Location = new System.Drawing.Point(120, 10 + 30 * i);
                inputs[i].Width = 170;
                Controls.Add(inputs[i]);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(130, 135), Name = "btnOK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(215, 135), Name = "btnCancel" };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            _storageType.SelectedIndexChanged += (s, e) => LimitQuantity();
            _dataType.SelectedIndexChanged += (s, e) => LimitQuantity();
            // The handlers are attached before the selections are set, so setting the selections
            // runs LimitQuantity. The first call returns early because no data type is chosen yet;
            // the second does the real computation.
            _storageType.SelectedIndex = 0;
            _dataType.SelectedIndex = 0;
            _displayFormat.SelectedIndex = 0;
        }

        /// <summary>What the user chose.</summary>
        public IMultipleParameter Parameters => new MultipleParameter
        {
            StorageType = (StorageTypeOptions)_storageType.SelectedIndex,
            DataType = (DataTypeOptions)_dataType.SelectedIndex,
            Quantity = (int)_quantity.Value,
            DisplayFormat = ParameterDisplayFormatHelper.DisplayFormats[(string)_displayFormat.SelectedItem]
        };

        private void LimitQuantity()
        {
            if (_storageType.SelectedIndex < 0 || _dataType.SelectedIndex < 0)
                return;
            var storage = (StorageTypeOptions)_storageType.SelectedIndex;
            DataTypeSize size = ((DataTypeOptions)_dataType.SelectedIndex).TypeToSizeConverter();
            int room = CustomMenuInfo.MaxMenuParameters - _menu.ParametersList.Count;
            // Without a calculator, or without a counter for that storage and size, only the
            // menu's limit applies. Example: 10 free menu slots and a counter allowing 8 with 5
            // used give a room of 3.
            if (_calculator != null && _calculator.Store.TryGetValue(storage, out var counters) && counters.TryGetValue(size, out IDataTypeSizeCounter counter))
                room = Math.Min(room, counter.MaxAllowed - counter.Count);
            // A negative room, as when more are used than allowed, becomes 0.
            _quantity.Maximum = Math.Max(0, room);
            // Maximum is set before Value because assigning a Value above Maximum throws. A
            // quantity of 0 is raised to 1 and then capped, so with a room of 3 the value becomes
            // 1, and with a room of 0 it stays 0.
            _quantity.Value = Math.Min(_quantity.Value == 0 ? 1 : _quantity.Value, _quantity.Maximum);
        }
    }
}

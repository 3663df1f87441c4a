/*
 * Builds the ECU general page as a two-column table of labels and controls. Each control is bound
 * twice through one BindingSource to an ECUConfigModel: its value to a model property, written
 * back on every change, and its Enabled to a model flag that is only read. register creates the
 * UpdateHandler and loads the model before binding it, and Reload and Save both go through that
 * handler, so register must run before either of them.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The general page of an ECU connector: its preferred address, whether it is the local device,
    /// its supervision and life time, and its node NAME field by field; the controls are bound to an
    /// ECUConfigModel that loads from and saves to the connector's parameters.
    /// </summary>
    public class ECUEditorPage : EditorPageBase, IEditorPageAppearance
    {
        /// <summary>
        /// The BindingSource receives this model only in register, so until then the controls show
        /// no model data.
        /// </summary>
        private readonly ECUConfigModel _configModel = new ECUConfigModel();
        private readonly BindingSource _binding = new BindingSource();
        private UpdateHandler _updateHandler;

        public ECUEditorPage()
        {
            // AutoScroll lets the page scroll when the rows are taller than the visible area; the
            // first column is fixed at 200 pixels for labels and the second takes the remaining
            // width.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(table);

            // Each Add call fills two cells, label then control, so the calls must keep this
            // pairing and their order is the order of the rows.
            Add(table, Strings.PreferredAddress, Numeric(0, 255), "Value", "byAddress", "bAddressCtrlEnabled");
            Add(table, Strings.LocalDevice, new CheckBox(), "Checked", "bLocalDevice", "bLocalDeviceCtrlEnabled");
            Add(table, Strings.EnableSupervision, new CheckBox(), "Checked", "bECUSupervisionEnabled", "bECUSupervisionCheckboxEnabled");
            Add(table, Strings.LifeTime, Numeric(0, uint.MaxValue), "Value", "uiLifeTime", "bECULifeTimeEnabled");
            // The NAME is shown in hexadecimal; decimal can hold ulong.MaxValue, so the whole
            // 64-bit range fits.
            Add(table, Strings.NameValue, Numeric(0, ulong.MaxValue, true), "Value", "ulName", "bNameCtrlEnabled");
            // All NAME field controls share bNameCtrlEnabled, so the whole NAME becomes read-only
            // together when its parameter lacks write access.
            Add(table, Strings.ArbitraryAddress, new CheckBox(), "Checked", "bArbitraryAddress", "bNameCtrlEnabled");
            // The combo box shows each pair's text while SelectedValue is the byte key, and
            // DropDownList allows no typed values outside the list.
            var industryGroup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Value", ValueMember = "Key", DataSource = _configModel.IndustryGroupList };
            Add(table, Strings.IndustryGroup, industryGroup, "SelectedValue", "byIndustryGroup", "bNameCtrlEnabled");
            Add(table, Strings.VehicleSystemInstance, Numeric(0, 15), "Value", "byVehicleSystemInstance", "bNameCtrlEnabled");
            Add(table, Strings.VehicleSystem, Numeric(0, 127), "Value", "byVehicleSystem", "bNameCtrlEnabled");
            Add(table, Strings.FunctionLabel, Numeric(0, 255), "Value", "byFunction", "bNameCtrlEnabled");
            Add(table, Strings.FunctionInstance, Numeric(0, 31), "Value", "byFunctionInstance", "bNameCtrlEnabled");
            Add(table, Strings.EcuInstance, Numeric(0, 7), "Value", "byECUInstance", "bNameCtrlEnabled");
            Add(table, Strings.ManufacturerCode, Numeric(0, 2047), "Value", "usManufacturerCode", "bNameCtrlEnabled");
            Add(table, Strings.IdentityNumber, Numeric(0, 2097151), "Value", "uiIdentityNumber", "bNameCtrlEnabled");
            Name = "ECUEditorPage";
        }

        private static NumericUpDown Numeric(decimal min, decimal max, bool bHex = false)
        {
            return new NumericUpDown { Minimum = min, Maximum = max, Hexadecimal = bHex, Width = 180 };
        }

        private void Add(TableLayoutPanel table, string stLabel, Control control, string stProperty, string stModelProperty, string stEnabledProperty)
        {
            table.Controls.Add(new Label { Text = stLabel, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
            // formattingEnabled is true so the binding converts between the controls' decimal or
            // object values and the byte, uint and ulong model properties.
            control.DataBindings.Add(new Binding(stProperty, _binding, stModelProperty, true, DataSourceUpdateMode.OnPropertyChanged));
            // DataSourceUpdateMode.Never keeps the Enabled binding read-only, since the model's
            // enable flags have private setters.
            control.DataBindings.Add(new Binding("Enabled", _binding, stEnabledProperty, true, DataSourceUpdateMode.Never));
        }

        public override string PageName
        {
            get { return Strings.GeneralPageName; }
        }

        public override byte EditorPageSelectionIdentifier
        {
            get { return (byte)ECUEditorPageIdentifiers.ECUEDITOR_PAGE; }
        }

        public string PageIdentifier
        {
            get { return "ECUEditorPage"; }
        }

        /// <summary>
        /// The model's data is loaded before the controls are bound to it.
        /// </summary>
        internal void register(IConnectorEditor editor)
        {
            _updateHandler = new UpdateHandler(editor, _configModel);
            _updateHandler.Reload();
            _binding.DataSource = _configModel;
        }

        internal void unregister()
        {
            // The null-conditional call makes unregister do nothing if register never ran.
            _updateHandler?.Dispose();
        }

        public void Reload()
        {
            _updateHandler.Reload();
            // ResetBindings makes every control re-read the model, which also refreshes NAME
            // fields whose values changed without a notification of their own.
            _binding.ResetBindings(false);
        }

        public void Save(bool bCommit)
        {
            // Validate commits a pending edit in the focused control, such as text typed into a
            // NumericUpDown, to the model before it is saved.
            Validate();
            _updateHandler.Save(bCommit);
        }
    }
}

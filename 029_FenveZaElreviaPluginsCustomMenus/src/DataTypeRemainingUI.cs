using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.Elrevia.Plugins.CustomMenus.DataTypes;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// Custom control to display data type available information.
    /// </summary>
    public class DataTypeRemainingUI : UserControl
    {
        // Internal variables
        private DataTypeCalculator _calculator;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private ListView _listControl;
        private ColumnHeader colBlank;
        private ColumnHeader col32bits;
        private ColumnHeader col16bits;
        private ColumnHeader col8bits;
        private ColumnHeader col1bit;

        /// <summary>
        /// Control constructor
        /// </summary>
        public DataTypeRemainingUI()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Initialise the control with access to the data type calculator
        /// </summary>
        /// <param name="calculator"></param>
        public void Initialise(DataTypeCalculator calculator)
        {
            // Initialise must be called before the control shows data; until then the list stays
            // empty. Calling it twice subscribes the handler twice, so each change would rebuild
            // the list twice.
            this._calculator = calculator;

            this.BuildList();

            // The list is built before subscribing, so it is filled even when no change ever
            // fires.
            this._calculator.Change += this.OnCalculatorChange;
        }

        // Build the list display
        private void BuildList()
        {
            // Rebuilds from scratch on every change, so no stale rows remain.
            this._listControl.Items.Clear();

            // Go through each of the storage types and create a list item
            foreach (var storageType in this._calculator.Store)
            {
                // Tag holds the per-size counters of the row for later lookup.
                ListViewItem item = new ListViewItem(ResourceLookup(storageType.Key)) {Tag = storageType.Value};

                // Subitem order must match the column order DINT, INT/UINT, SINT/USINT, BOOL,
                // which is DWord, Word, Byte, Bit.
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, CalculateRemaining(storageType.Value[DataTypeSize.DWord])));
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, CalculateRemaining(storageType.Value[DataTypeSize.Word])));
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, CalculateRemaining(storageType.Value[DataTypeSize.Byte])));
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, CalculateRemaining(storageType.Value[DataTypeSize.Bit])));

                this._listControl.Items.Add(item);
            }
        }

        // Lookup the display string for the storage type
        private static string ResourceLookup(StorageTypeOptions storageType)
        {
            switch (storageType)
            {
                case StorageTypeOptions.Volatile: return "Volatile";
                case StorageTypeOptions.UserSave: return "User Save";
                case StorageTypeOptions.PowerDownSave: return "Power Down Save";
                // A storage type without a label throws here, so adding a storage option needs a
                // matching case.
                default: throw new ArgumentOutOfRangeException(nameof(storageType));
            }
        }

        // Subtracts the maximum amount allowed by the number of those data types in use to get the remaining amount available.
        private static string CalculateRemaining(IDataTypeSizeCounter dataTypeSizeCounter)
        {
            // Example: MaxAllowed 10 and Count 3 shows "3" remaining as 7. A count above the
            // maximum shows a negative number.
            return (dataTypeSizeCounter.MaxAllowed - dataTypeSizeCounter.Count).ToString();
        }

        // Event handler for calculator change events
        private void OnCalculatorChange(object sender, EventArgs e)
        {
            // Runs on whatever thread raised Change; the list is touched directly here.
            this.BuildList();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._listControl = new System.Windows.Forms.ListView();
            this.colBlank = new System.Windows.Forms.ColumnHeader();
            this.col32bits = new System.Windows.Forms.ColumnHeader();
            this.col16bits = new System.Windows.Forms.ColumnHeader();
            this.col8bits = new System.Windows.Forms.ColumnHeader();
            this.col1bit = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // _listControl
            // 
            this._listControl.Columns.AddRange(new[]
            {this.colBlank, this.col32bits, this.col16bits, this.col8bits, this.col1bit});
            this._listControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listControl.GridLines = true;
            this._listControl.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._listControl.HideSelection = false;
            this._listControl.Location = new System.Drawing.Point(0, 0);
            this._listControl.MultiSelect = false;
            this._listControl.Name = "_listControl";
            this._listControl.Scrollable = false;
            this._listControl.Size = new System.Drawing.Size(476, 80);
            this._listControl.TabIndex = 15;
            this._listControl.UseCompatibleStateImageBehavior = false;
            this._listControl.View = System.Windows.Forms.View.Details;
            // 
            // colBlank
            // 
            this.colBlank.Text = "";
            this.colBlank.Width = 121;
            // 
            // col32bits
            // 
            this.col32bits.Text = "DINT";
            this.col32bits.Width = 91;
            // 
            // col16bits
            // 
            this.col16bits.Text = "INT/UINT";
            this.col16bits.Width = 91;
            // 
            // col8bits
            // 
            this.col8bits.Text = "SINT/USINT";
            this.col8bits.Width = 91;
            // 
            // col1bit
            // 
            this.col1bit.Text = "BOOL";
            this.col1bit.Width = 78;
            // 
            // DataTypeRemainingUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._listControl);
            this.Name = "DataTypeRemainingUI";
            this.Size = new System.Drawing.Size(476, 80);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

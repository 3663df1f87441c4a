/*
 * Shows the content of a DBC file in a tree table and lets the user tick entries before importing
 * them. The bound DbcContentSelectionModel supplies the rows, the sort state and the checkbox
 * values. The dialog forwards header clicks to the model's Sort method and toggles the two boolean
 * columns on mouse down. It also copies the signal-conversion checkbox into the model. OK and
 * Cancel close the dialog through their DialogResult values.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport.Dialogs {
    public class DbcContentSelectionDialog : Form {
        /// <summary>
        /// Model column indices whose boolean values MouseDown toggles when their cell text area is
        /// clicked.
        /// </summary>
        private const int EnableColumn = 0;
        private const int UseForRemoteCMIdsColumn = 3;

        private DbcContentSelectionModel _model;

        private System.ComponentModel.IContainer components;
        private TreeTableView _dbcContentView;
        private Button _btOK;
        private Button _btCancel;
        private CheckBox _enableSignalConversion;

        public DbcContentSelectionDialog() {
            InitializeComponent();

        }

        /// <summary>
        /// the model of the dbc content
        /// </summary>
        public DbcContentSelectionModel Model {
            get { return _model; }
            // Pushes the checkbox's current state into the new model so both agree from the start.
            // The CheckedChanged handler keeps them in step afterwards.
            set {
                _model = value;
                _model.EnableSignalConversion = _enableSignalConversion.Checked;
                _dbcContentView.Model = _model;
            }
        }

        /// <summary>
        /// Ctrl+A marks every node in the view's Nodes collection as selected and swallows the key.
        /// Other keys go to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (keyData == (Keys.A | Keys.Control)) {
                try {
                    _dbcContentView.BeginUpdate();
                    foreach(var node in _dbcContentView.Nodes) {
                        node.Selected = true;
                    }
                }
                finally {
                    _dbcContentView.EndUpdate();
                }

                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Clicking the sorted column again cycles through Ascending, Descending, None and back to
        /// Ascending. Clicking another column clears the old column's icon and sorts the new column
        /// ascending.
        /// </summary>
        private void _dbcContentView_ColumnClick(object sender, ColumnClickEventArgs e) {
            if(_model == null) {
                return;
            }

            try {
                _dbcContentView.BeginUpdate();

                if(e.Column == _model.SortColumn) {
                    if(_model.SortOrder == SortOrder.Ascending) {
                        _model.Sort(e.Column, SortOrder.Descending);
                    }
                    else {
                        _model.Sort(e.Column, _model.SortOrder == SortOrder.Descending ? SortOrder.None : SortOrder.Ascending);
                    }
                    _dbcContentView.SetColumnHeaderSortOrderIcon(e.Column, _model.SortOrder);
                }
                else {
                    //remove icon of last sorted column
                    _dbcContentView.SetColumnHeaderSortOrderIcon(_model.SortColumn, SortOrder.None);
                    _model.Sort(e.Column, SortOrder.Ascending);
                    _dbcContentView.SetColumnHeaderSortOrderIcon(e.Column, _model.SortOrder);
                }
            }
            finally {
                _dbcContentView.EndUpdate();
            }
        }

        /// <summary>
        /// Only a click inside the text part of a cell in one of the two boolean columns counts.
        /// Clicks anywhere else in the row are left to normal selection.
        /// </summary>
        private void _dbcContentView_MouseDown(object sender, MouseEventArgs e) {
            TreeTableViewNode node = _dbcContentView.GetNodeAt(e.X, e.Y);
            ITreeTableNode ttvNode = _dbcContentView.GetModelNode(node);
            if(ttvNode != null) {

                var enableCheckboxBounds = node.GetBounds(EnableColumn, CellBoundsPortion.Text);
                var useForRemoteCMIdsBounds = node.GetBounds(UseForRemoteCMIdsColumn, CellBoundsPortion.Text);
                Rectangle enableCheckbox = new Rectangle(enableCheckboxBounds.X, enableCheckboxBounds.Y, enableCheckboxBounds.Width, enableCheckboxBounds.Height);
                Rectangle useForRemoteCMIds = new Rectangle(useForRemoteCMIdsBounds.X, useForRemoteCMIdsBounds.Y, useForRemoteCMIdsBounds.Width, useForRemoteCMIdsBounds.Height);

                int column = -1;
                if(enableCheckbox.Contains(e.X, e.Y)) {
                    column = EnableColumn;
                }
                else if(useForRemoteCMIds.Contains(e.X, e.Y)) {
                    column = UseForRemoteCMIdsColumn;
                }

                if(column >= 0) {
                    try {
                        _dbcContentView.BeginUpdate();
                        // The new value comes from the clicked node. If that node is selected,
                        // every selected node gets the same value, so a mixed selection becomes
                        // uniform instead of each node flipping on its own.
                        bool newValue = !((bool)ttvNode.GetValue(column));
                        ttvNode.SetValue(column, newValue);
                        if(node.Selected) {
                            foreach(TreeTableViewNode selected in _dbcContentView.SelectedNodes) {
                                _dbcContentView.GetModelNode(selected)?.SetValue(column, newValue);
                            }
                        }
                    }
                    finally {
                        _dbcContentView.EndUpdate();
                    }
                }
            }
        }

        private void _enableSignalConversion_CheckedChanged(object sender, EventArgs e) {
            // Expects Model to be set already. InitializeComponent attaches this handler only
            // after Checked is set, so setup itself does not trigger it.
            _model.EnableSignalConversion = _enableSignalConversion.Checked;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: sizes, positions and texts come from the resources through
        /// ApplyResources, and the event handlers are attached here.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbcContentSelectionDialog));
            _dbcContentView = new TreeTableView();
            _btOK = new Button();
            _btCancel = new Button();
            _enableSignalConversion = new CheckBox();
            this.SuspendLayout();
            // 
            // _dbcContentView
            // 
            _dbcContentView.AllowColumnReorder = true;
            resources.ApplyResources(_dbcContentView, "_dbcContentView");
            _dbcContentView.AutoRestoreSelection = false;
            _dbcContentView.BackColor = SystemColors.Window;
            _dbcContentView.BorderStyle = BorderStyle.Fixed3D;
            _dbcContentView.DoNotShrinkColumnsAutomatically = false;
            _dbcContentView.ForceFocusOnClick = true;
            _dbcContentView.GridLines = false;
            _dbcContentView.HeaderStyle = ColumnHeaderStyle.Clickable;
            _dbcContentView.HideSelection = false;
            _dbcContentView.ImmediateEdit = true;
            _dbcContentView.Indent = 20;
            _dbcContentView.KeepColumnWidthsAdjusted = true;
            _dbcContentView.Model = null;
            _dbcContentView.MultiSelect = true;
            _dbcContentView.Name = "_dbcContentView";
            _dbcContentView.NoSearchStrings = false;
            _dbcContentView.OnlyWhenFocused = false;
            _dbcContentView.OpenEditOnDblClk = false;
            _dbcContentView.ReadOnly = false;
            _dbcContentView.Scrollable = true;
            _dbcContentView.ShowLines = true;
            _dbcContentView.ShowPlusMinus = true;
            _dbcContentView.ShowRootLines = false;
            _dbcContentView.ToggleOnDblClk = false;
            _dbcContentView.ColumnClick += new ColumnClickEventHandler(_dbcContentView_ColumnClick);
            _dbcContentView.MouseDown += new MouseEventHandler(_dbcContentView_MouseDown);
            // 
            // _btOK
            // 
            resources.ApplyResources(_btOK, "_btOK");
            _btOK.DialogResult = DialogResult.OK;
            _btOK.Name = "_btOK";
            _btOK.UseVisualStyleBackColor = true;
            // 
            // _btCancel
            // 
            resources.ApplyResources(_btCancel, "_btCancel");
            _btCancel.DialogResult = DialogResult.Cancel;
            _btCancel.Name = "_btCancel";
            _btCancel.UseVisualStyleBackColor = true;
            // 
            // _enableSignalConversion
            // 
            resources.ApplyResources(_enableSignalConversion, "_enableSignalConversion");
            _enableSignalConversion.Checked = true;
            _enableSignalConversion.CheckState = CheckState.Checked;
            _enableSignalConversion.Name = "_enableSignalConversion";
            _enableSignalConversion.UseVisualStyleBackColor = true;
            _enableSignalConversion.CheckedChanged += new EventHandler(_enableSignalConversion_CheckedChanged);
            // 
            // DbcContentSelectionDialog
            // 
            this.AcceptButton = _btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(_enableSignalConversion);
            this.Controls.Add(_btCancel);
            this.Controls.Add(_btOK);
            this.Controls.Add(_dbcContentView);
            this.MinimizeBox = false;
            this.Name = "DbcContentSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

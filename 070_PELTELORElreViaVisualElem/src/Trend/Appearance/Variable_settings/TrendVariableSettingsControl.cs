/*
 * A Windows Forms user control that lists trend variables in a tree-table and lets the user delete
 * selected rows with the Delete key. Initialize stores the packet, project, visualization,
 * consumer, data source and application, then binds the table to the manager's TableModel. The
 * manager is built on the first read of Manager from whatever those fields hold at that moment, so
 * Initialize has to run before anything reads Manager.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
	using System;
    using System.Windows.Forms;

    using _3S.ElreVia.Controls;
    // using _3S.ElreVia.Controls.Collections; (host namespace that nothing here uses; the stand-in has no type in it)
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.DataSourcesObject;
    // using _3S.ElreVia.FPTrace; (host namespace that nothing here uses; the stand-in has no type in it)
	using _3S.ElreVia.VisualElem.Trace.Common;

    /// <summary>
    /// <see cref="ITrendVariableSettingsControl"/>.
    /// </summary>
	internal class TrendVariableSettingsControl : UserControl, ITrendVariableSettingsControl
	{
        /// <summary>
        /// Created once by the Manager getter and kept for the life of the control.
        /// </summary>
        private ITrendVariableSettingsManager _manager;

        private ITraceMgrPacket _traceMgrPacket;
        private int _iProjectHandle;
        private Guid _gdVisu;
        private ETraceMgrPacketConsumer _eConsumer;
        private IDataSourceObject _datasource;
        private string _stApplication;

        private System.ComponentModel.IContainer components = null;
        private TreeTableView _ttvVariables;
        private Label _label;

        public TrendVariableSettingsControl()
		{
			InitializeComponent();
        }

        internal void Initialize(ITraceMgrPacket traceMgrPacket, int iProjectHandle, 
            Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, IDataSourceObject datasoure, string stApplication)
        {
            this._traceMgrPacket = traceMgrPacket;
            this._iProjectHandle = iProjectHandle;
            this._gdVisu = gdVisualization;
            this._eConsumer = eConsumer;
            this._datasource = datasoure;
            this._stApplication = stApplication;

            // Reading Manager here creates the manager, so the fields set above must already be
            // assigned or it would receive defaults such as null and Guid.Empty.
            _ttvVariables.Model = this.Manager.TableModel;
        }

        #region Properties
        /// <summary>
        /// Trend variable settings manager.
        /// </summary>
        /// <remarks>
        /// Instance is created on demand.
        /// </remarks>
        internal ITrendVariableSettingsManager Manager
        {
            get
            {
                // Later calls to Initialize do not rebuild the manager, so it keeps the arguments
                // captured on the first read.
                if (_manager == null)
                {
                    _manager = new TrendVariableSettingsManager(this,
                        _traceMgrPacket, _eConsumer, _iProjectHandle, _gdVisu, _datasource, _stApplication);
                }

                return _manager;
            }
        }
        #endregion

        #region event handling

        private void _ttvVariables_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
            {
                return;
            }

            // The array has one slot per selected row, and a slot stays null when its model node
            // is empty.
            TrendVariableTableNode[] nodes = new TrendVariableTableNode[_ttvVariables.SelectedNodes.Count];
            for (int i = 0; i < nodes.Length; i++)
            {
                TrendVariableTableNode node = (TrendVariableTableNode)_ttvVariables.GetModelNode(_ttvVariables.SelectedNodes[i]);
                // Empty rows are never put into the array, so they are not passed to RemoveNodes
                // as nodes.
                if (!node.IsEmpty)
                {
                    nodes[i] = node;
                }
            }
            ((TrendVariableTableModel)_ttvVariables.Model).RemoveNodes(nodes);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the manager is not disposed by this
            // control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendVariableSettingsControl));
            this._ttvVariables = new TreeTableView();
            this._label = new Label();
            this.SuspendLayout();
            // 
            // _ttvVariables
            // 
            this._ttvVariables.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvVariables, "_ttvVariables");
            this._ttvVariables.AutoRestoreSelection = false;
            ((Control)this._ttvVariables).BackColor = System.Drawing.SystemColors.Window;
            this._ttvVariables.BorderStyle = BorderStyle.Fixed3D;
            this._ttvVariables.DoNotShrinkColumnsAutomatically = true;
            this._ttvVariables.ForceFocusOnClick = false;
            this._ttvVariables.GridLines = true;
            this._ttvVariables.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvVariables.ImmediateEdit = true;
            this._ttvVariables.Indent = 20;
            this._ttvVariables.KeepColumnWidthsAdjusted = true;
            this._ttvVariables.Model = null;
            this._ttvVariables.MultiSelect = true;
            ((Control)this._ttvVariables).Name = "_ttvVariables";
            this._ttvVariables.NoSearchStrings = false;
            this._ttvVariables.OnlyWhenFocused = false;
            this._ttvVariables.OpenEditOnDblClk = true;
            this._ttvVariables.ReadOnly = false;
            this._ttvVariables.Scrollable = true;
            this._ttvVariables.ShowLines = false;
            this._ttvVariables.ShowPlusMinus = false;
            this._ttvVariables.ShowRootLines = false;
            this._ttvVariables.ToggleOnDblClk = false;
            ((Control)this._ttvVariables).KeyDown += new KeyEventHandler(this._ttvVariables_KeyDown);
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // TrendVariableSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._label);
            this.Controls.Add(this._ttvVariables);
            this.Name = "TrendVariableSettingsControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

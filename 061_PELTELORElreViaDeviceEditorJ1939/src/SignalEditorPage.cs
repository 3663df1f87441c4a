/*
 * Provides an editor page that shows configured parameter groups and their signals in a tree next
 * to a property grid, for transmitted or received signals as chosen in the constructor. The host
 * calls SetEditor first. It then calls Reload, which reads the groups from the connector into the
 * helper's PgList and rebuilds the tree model from that list, and Save, which writes the list
 * back. Adding groups or signals through the database dialogs, deleting, or editing properties
 * updates both the helper's list and the tree model, then calls SetProjectChange to mark the page
 * changed. When the local-device parameter changes on the connector frame, the tree is rebuilt at
 * once; for the other tracked parameters, a flag is set so that the next Reload rereads the
 * configuration.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public partial class SignalEditorPage : EditorPageBase, _3S.ElreVia.DeviceEditor.IEditorPageAppearance3, _3S.ElreVia.DeviceEditor.IEditorPageAppearance2, _3S.ElreVia.DeviceEditor.IEditorPageAppearance, _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2, _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, _3S.ElreVia.DeviceEditor.IVisibleEditor, ICommands
    {
        /// <summary>
        /// Holds the list of configured parameter groups that the tree shows and that Reload and
        /// Save exchange with the connector; ReloadPGList builds the tree model from it.
        /// </summary>
        private J1939PGConfigHelper _PGHelper;
        /// <summary>
        /// Set by SetEditor; most members dereference it without a null check, so SetEditor must
        /// run before Reload, Save or any button handler.
        /// </summary>
        private IConnectorEditor _editor;

        private PropertyContainer properties = new PropertyContainer();

        /// <summary>
        /// A new instance is created on each ReloadPGList, which is also where its Changed event is
        /// hooked.
        /// </summary>
        private ConfigPGSelectModel _model;
        /// <summary>
        /// True only inside Reload; SetProjectChange checks it so that loading does not mark the
        /// page as changed.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// True only while Save writes the configuration; _ehParameterChanged returns early on it,
        /// so the page's own writes trigger neither a reload nor local-device handling.
        /// </summary>
        private bool _bSaveActive;
        /// <summary>
        /// Set by SetProjectChange and cleared by a committing Save; Save writes nothing while it
        /// is false.
        /// </summary>
        private bool _bChanged;
        private bool _bLocalDevice;
        private bool _bIsOnline = false;
        private bool _bTxSignals;
        /// <summary>
        /// Starts true so the first Reload reads the configuration; Reload clears it and parameter
        /// events can set it again.
        /// </summary>
        private bool _bNeedsReload = true;
        private bool _bIsVisible = false;
        /// <summary>
        /// TxSignals selects transmit or receive behaviour for the page name, help topic, dialogs,
        /// helper and tree filter; the flag is only assigned here.
        /// </summary>
        public SignalEditorPage(bool TxSignals)
        {
            InitializeComponent();
            _bTxSignals = TxSignals;
            _btAddSignal.Enabled = true;
            _PGHelper = new J1939PGConfigHelper(_bTxSignals);
        }
        public int ConnectorId
        {
            get { return _editor.ConnectorId; }
        }

        /// <summary>
        /// Re-sorts a parent's signals by bit position when the property with key 3 or 4 changes,
        /// then raises Changed for every selected node so the tree redraws the edited values.
        /// </summary>
        private void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // With no selection the tree is left alone, but the grid refresh and change marking
            // below still run.
            if (_PGList.SelectedNodes.Count > 0)
            {
                CustomPropertyDescriptor cpd = (CustomPropertyDescriptor)e.ChangedItem.PropertyDescriptor;
                if (cpd != null)
                {
                    CustomProperty customProperty = cpd.Property;
                    if (customProperty.Key == 4u ||
                        customProperty.Key == 3u)
                    {
                        // Only the first selected node decides which parent's children are sorted.
                        ITreeTableNode node = this._PGList.GetModelNode(this._PGList.SelectedNodes[0]);
                        if (node.Parent != null)
                        {
                            _model.Sort(node.Parent, true, new SignalBitPostionComparer());
                        }
                    }
                }
                foreach (TreeTableViewNode pnode in this._PGList.SelectedNodes)
                {
                    // Stays -1 for a top-level node, which has no parent to look itself up in.
                    int index = -1;
                    ITreeTableNode node = this._PGList.GetModelNode(pnode);
                    if (node.Parent != null)
                    {
                        index = node.Parent.GetIndex(node);
                    }
                    _model.RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
                }
            }
            _propertyGrid.Refresh();
            this.SetProjectChange(s, e);
        }

        /// <summary>
        /// Shows the PropertyList of a group or signal node; any other node type leaves the
        /// previous grid selection in place.
        /// </summary>
        private void SetPropertyGrid(TreeTableViewNode node)
        {
            ITreeTableNode iNode = this._PGList.GetModelNode(node);
            if (iNode is ConfigPGNode)
            {
                this._propertyGrid.SelectedObject = (iNode as ConfigPGNode).ItemData.PropertyList;
            }
            else if (iNode is ConfigSignalNode)
            {
                this._propertyGrid.SelectedObject = (iNode as ConfigSignalNode).ItemData.PropertyList;
            }
        }
        /// <summary>
        /// Passing null detaches the ParameterChanged handler from the current editor; a non-null
        /// editor is stored, subscribed to, and used to compute whether the associated device is
        /// local.
        /// </summary>
        internal void SetEditor(IConnectorEditor editor)
        {
            if (editor == null && _editor != null)
            {
                // Deregister from events 
                _editor.ConnectorEditorFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                _editor = null;
            }
            else
            {
                _editor = editor;

                // Register to events
                if (_editor != null)
                {
                    // ..to changes of the associated Parameter FB 
                    _editor.ConnectorEditorFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    _bLocalDevice = J1939Helper.IsLocalDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                }
            }
        }

        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (_bSaveActive)
                return;
            if (e.Parameter.Id == J1939Constants.ECU_LOCALDEVICE)
            {
                // The parameter value is in IEC form and is converted to bool before use.
                IConverterFromIEC cTypes = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                SetProjectChange(sender, e);
                _bLocalDevice = cTypes.GetBoolean(e.Parameter.Value);
                _PGHelper.OnLocalDeviceChanged(this._editor.ConnectorEditorFrame.GetConnector(this._editor.ConnectorId, true));
                // Rebuilds the tree from the helper's current list without rereading the
                // configuration, so the P2P filter and HideTxProperties follow the new
                // local-device state.
                ReloadPGList();
            }
            else
            {
                if (_bTxSignals)
                {
                    // For an ID inside the transmit range, (Id - 3) % 4 decides: an ID of 7 would
                    // give 0 and be ignored, while an ID of 8 would give 1 and flag a reload.
                    if (e.Parameter.Id >= J1939Constants.FIRST_TXPG_OFFLINE_ID &&
                        e.Parameter.Id < J1939Constants.FIRST_RXPG_OFFLINE_ID &&
                        (e.Parameter.Id - 3) % 4 != 0)
                        _bNeedsReload = true;
                }
                else
                {
                    // The receive range has only a lower bound, and the same modulo test applies
                    // to every ID at or above it.
                    if (e.Parameter.Id >= J1939Constants.FIRST_RXPG_OFFLINE_ID &&
                        (e.Parameter.Id - 3) % 4 != 0)
                        _bNeedsReload = true;
                }
            }
        }

        //IEditorPageAppearance Member
        public override string PageName
        {
            get
            {
                if (_bTxSignals)
                    return Strings.DeviceTxSignalsPageName;
                else
                    return Strings.DeviceRxSignalsPageName;
            }
        }
        public override byte EditorPageSelectionIdentifier
        {
            get
            {
                return 1;
            }
        }

        public override uint EditorPagePosition
        {
            get
            {
                return 0x00;
            }
            // Assigned values are discarded; the getter always returns 0.
            set
            {
            }
        }

        //IEditorPageAppearance2 Member
        public string PageIdentifier
        {
            get
            {
                return "SignalEditorPage";
            }
        }
        public bool HasOnlineMode
        {
            get { return false; }
        }
        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get
            {
                // Builds a new list on each call, holding the tree and the property grid.
                return new System.Collections.Generic.List<System.Windows.Forms.Control>(new Control[] { _PGList, _propertyGrid });
            }
        }
        /// <summary>
        /// Going online or offline switches the grid and tree to read-only or back, then raises
        /// Changed with index -1 for each top-level node so the view redraws; assigning the current
        /// value does nothing.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                if (_bIsOnline != value)
                {
                    _bIsOnline = value;
                    _propertyGrid.ReadOnly = _bIsOnline;
                    _propertyGrid.Refresh();
                    // UpdateButtons returns at once while online, so here it only recalculates the
                    // buttons when going offline.
                    UpdateButtons();
                    _PGList.ReadOnly = _bIsOnline;
                    for (int i = 0; i < _PGList.Model.Sentinel.ChildCount; i++)
                    {
                        ITreeTableNode node = _PGList.Model.Sentinel.GetChild(i);
                        _PGList.Model.RaiseChanged(new TreeTableModelEventArgs(node.Parent, -1, node));
                    }
                }
            }
        }

        //IEditorPageAppearance3 add-on
        public void Reload()
        {
            // Skipped unless the first load is still pending or a parameter event flagged the
            // configuration.
            if (_bNeedsReload)
            {
                _bNeedsReload = false;
                _bReloadActive = true;
                // The helper's list must be filled from the connector before ReloadPGList builds
                // nodes from it.
                _PGHelper.LoadPGsFromConfig(this._editor.ConnectorEditorFrame.GetConnector(this.ConnectorId, false));
                ReloadPGList();
                UpdateButtons();
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Writes only when the host commits and the page has unsaved changes.
        /// </summary>
        public void Save(bool bCommit, UniqueVariableCreator variableCreator)
        {
            if (bCommit && _bChanged)
            {
                _bSaveActive = true;
                _bChanged = false;
                IConnector connector = _editor.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                _PGHelper.SavePGsToConfig(connector, variableCreator);
                _bSaveActive = false;
            }
        }

        /// <summary>
        /// Does nothing while Reload runs; sender and arguments are unused, which lets
        /// DeleteSelectedItems pass null.
        /// </summary>
        private void SetProjectChange(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            else
            {
                _bChanged = true;
                _editor.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
            }
        }

        /// <summary>
        /// Adds each group picked in the dialog to both the helper's list and the tree model, with
        /// conversion enabled on all its signals and HideTxProperties following _bLocalDevice.
        /// </summary>
        private void _btAddPG_Click(object sender, EventArgs e)
        {
            // Stays empty when no manager device is found, and the dialog then receives the empty
            // path.
            string databasePath = string.Empty;
            IDeviceObject jManager = J1939Helper.GetJ1939ManagerDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (jManager != null)
                databasePath = J1939Helper.GetCurrentDatabasePath(jManager);
            // The dialog gets the local-device state read fresh from the device object, not the
            // cached _bLocalDevice.
            bool localDevice = J1939Helper.IsLocalDevice(this._editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            using (AddPGDialog dialog = new AddPGDialog(databasePath, localDevice, _bTxSignals))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    System.Collections.Generic.List<DAOLayer.ParameterGroup> PGList = dialog.GetSelectedPGs();
                    // EndUpdate sits in finally so the tree resumes drawing even if adding a group
                    // throws.
                    _PGList.BeginUpdate();
                    try
                    {
                        foreach (DAOLayer.ParameterGroup pg in PGList)
                        {
                            ConfigParameterGroup temp = new ConfigParameterGroup(_bTxSignals, pg);
                            temp.HideTxProperties = !_bLocalDevice;
                            temp.SignalList.ForEach(delegate(ConfigSignal signal)
                            {
                                signal.bEnableConversion = true;
                            });
                            _PGHelper.PgList.Add(temp);
                            _model.AddConfigPGNode(temp);
                        }
                    }
                    finally
                    {
                        _PGList.EndUpdate();
                    }
                    SetProjectChange(sender, e);
                }
            }
        }

        /// <summary>
        /// Clears the tree and builds a fresh model from the helper's list, giving a node to each
        /// group unless it is a P2P group on the transmit page of a non-local device. Example: on a
        /// transmit page for a non-local device, a P2P group fails all three tests, so it stays in
        /// PgList but gets no node.
        /// </summary>
        private void ReloadPGList()
        {
            try
            {
                _PGList.BeginUpdate();
                _PGList.Clear();
                _model = new ConfigPGSelectModel(_PGList);
                for (int i = 0; i < _PGHelper.PgList.Count; i++)
                {
                    ConfigParameterGroup item = _PGHelper.PgList[i];
                    if (!_bTxSignals || _bLocalDevice || item.Type != DAOLayer.ParameterGroup.PGType.P2P)
                    {
                        _model.AddConfigPGNode(item);
                        // HideTxProperties is only updated for groups that get a node.
                        item.HideTxProperties = !_bLocalDevice;
                    }
                }

                _PGList.Model = _model;
                // Each new model is hooked here so that edits in the tree mark the page changed.
                _model.Changed += new TreeTableModelEventHandler(_model_Changed);
                _PGList.Refresh();
                // The grid is cleared because the object it shows may belong to a node of the
                // replaced model.
                _propertyGrid.SelectedObject = null;
            }
            finally
            {
                _PGList.EndUpdate();
            }
        }
       
        void _model_Changed(object sender, TreeTableModelEventArgs e)
        {
            this.SetProjectChange(sender, e);
        }

        /// <summary>
        /// Appends the chosen signals to the selected group, placing each one directly after the
        /// group's last signal.
        /// </summary>
        private void _btAddSignal_Click(object sender, EventArgs e)
        {
            string databasePath = string.Empty;
            IDeviceObject jManager = J1939Helper.GetJ1939ManagerDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (jManager != null)
                databasePath = J1939Helper.GetCurrentDatabasePath(jManager);
            using (AddSignalDialog dialog = new AddSignalDialog(databasePath, _bTxSignals))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    System.Collections.Generic.List<ConfigSignal> signalsList = dialog.GetSelectedSignals();
                    // Relies on UpdateButtons, which enables this button when exactly one
                    // top-level node is selected; a node that is not a group yields null and adds
                    // nothing, though the tree is still refreshed and the page marked changed.
                    ConfigPGNode mnode = this._PGList.GetModelNode(this._PGList.SelectedNodes[0]) as ConfigPGNode;
                    if (mnode != null)
                    {
                        ConfigParameterGroup pg = mnode.ItemData;
                        foreach (ConfigSignal signal in signalsList)
                        {
                            signal.Link = new PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.Signal.PGLink();
                            signal.Link.uiPGN = pg.uiPGN;
                            if (pg.SignalList.Count > 0)
                            {
                                ConfigSignal last = pg.SignalList[pg.SignalList.Count - 1];
                                // Example: a last signal at bit 8 with size 16 puts the new signal
                                // at bit 24; each added signal becomes the last, so several
                                // signals end up laid end to end. The sum is cast to ushort.
                                signal.Link.usBitPos = (ushort)(last.Link.usBitPos + last.usBitSize);
                            }
                            else
                                signal.Link.usBitPos = 0x00;
                            signal.bEnableConversion = true;    
                            pg.SignalList.Add(signal);
                            mnode.UpdateChildNodes();
                            // The index is looked up after UpdateChildNodes, so the inserted event
                            // refers to the child node just created for this signal.
                            _model.RaiseInserted(new TreeTableModelEventArgs(mnode, pg.SignalList.IndexOf(signal), mnode.GetChild(pg.SignalList.IndexOf(signal))));
                        }
                    }
                    _PGList.Refresh();
                    this.SetProjectChange(sender, e);
                }
            }
        }

        private void _PGListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
        }

        /// <summary>
        /// Removes each selected group from the helper's list and the model, or each selected
        /// signal from its group's SignalList, then refreshes the view and marks the page changed;
        /// with no selection nothing happens.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            if (_PGList.SelectedNodes.Count > 0)
            {
                _PGList.BeginUpdate();
                try
                {
                    foreach (TreeTableViewNode pNode in this._PGList.SelectedNodes)
                    {
                        ITreeTableNode node = this._PGList.GetModelNode(pNode);
                        if (node is ConfigPGNode)
                        {
                            ConfigPGNode mnode = node as ConfigPGNode;
                            _PGHelper.PgList.Remove(mnode.ItemData);
                            _model.RemoveConfigPGNode(mnode);
                        }
                        else if (node is ConfigSignalNode)
                        {
                            ConfigSignalNode sNode = node as ConfigSignalNode;
                            ConfigPGNode pgNode = sNode.Parent as ConfigPGNode;
                            if (pgNode != null)
                            {
                                // The index is taken before removal so that RaiseRemoved reports
                                // where the signal was.
                                int index = pgNode.GetIndex(sNode);
                                pgNode.ItemData.SignalList.Remove(sNode.ItemData);
                                pgNode.UpdateChildNodes();
                                _model.RaiseRemoved(new TreeTableModelEventArgs(pgNode, index, sNode));
                            }
                        }	
                    }
                    _PGList.Refresh();
                    UpdateButtons();
                }
                finally
                {
                    _PGList.EndUpdate();
                }
                SetProjectChange(sender, e);
            }
        }
        /// <summary>
        /// Leaves the buttons untouched while online. Add signal needs exactly one top-level node
        /// selected, delete needs any selection, and with no selection both are disabled.
        /// </summary>
        void UpdateButtons()
        {
            if (_bIsOnline)
                return;
            if (this._PGList.SelectedNodes.Count > 0)
            {
                if (this._PGList.SelectedNodes.Count == 1 && this._PGList.SelectedNodes[0].Parent == null)
                    _btAddSignal.Enabled = true;
                else
                    _btAddSignal.Enabled = false;
                _btDelete.Enabled = true;
                return;
            }
            _btDelete.Enabled = false;
            _btAddSignal.Enabled = false;
        }

        /// <summary>
        /// A single node shows its own properties and several signals share a multi-select grid. If
        /// any selected node is top-level, or nothing is selected, the grid is cleared. Example:
        /// two signals give a combined grid, while a group plus a signal gives null.
        /// </summary>
        private void _PGList_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            if (_PGList.SelectedNodes.Count == 1)
            {
                this.SetPropertyGrid(this._PGList.SelectedNodes[0]);
            }
            else if (_PGList.SelectedNodes.Count > 1)
            {
                System.Collections.Generic.List<ConfigSignal> lSelected = new System.Collections.Generic.List<ConfigSignal>();
                foreach (TreeTableViewNode node in _PGList.SelectedNodes)
                {
                    if (node.Parent == null)
                    {
                        lSelected = null;
                        break;
                    }
                    ConfigSignalNode m = this._PGList.GetModelNode(node) as ConfigSignalNode;
                    if (m != null)
                        lSelected.Add(m.ItemData);
                }
                if (lSelected != null)
                    _propertyGrid.SelectedObject = new SignalMultiSelectGroup(lSelected).PropertyList;
                else
                    _propertyGrid.SelectedObject = null;
            }
            else
            {
                _propertyGrid.SelectedObject = null;
            }
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns the first entry of GetOnlineHelpUrls, which always holds exactly one topic
        /// chosen by the transmit flag.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            using (System.Collections.Generic.IEnumerator<string> enumerator = GetOnlineHelpUrls().GetEnumerator())
            {
                enumerator.MoveNext();
                return enumerator.Current;
            }
        }

        public System.Collections.Generic.IEnumerable<string> GetOnlineHelpUrls()
        {
            System.Collections.Generic.List<string> tempList = new System.Collections.Generic.List<string>();
            if (_bTxSignals)
                tempList.Add("core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_txsignals.htm");
            else
                tempList.Add("core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_rxsignals.htm");
                                
            return tempList;
        }

        #endregion

        #region IVisibleEditor Members

        /// <summary>
        /// Both setter branches leave _bIsVisible equal to !value, so the getter returns the last
        /// assigned value.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return !_bIsVisible;
            }
            set
            {
                if ((value == false) && (_bIsVisible == false))
                {
                    _bIsVisible = true;
                }
                else
                    _bIsVisible = !value;
            }
        }

        #endregion

        #region "Commands"
        /// <summary>
        /// Delete is offered only when the tree has focus, a node is focused, and UpdateButtons has
        /// enabled the delete button.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return this._PGList.ContainsFocus && this._PGList.FocusedNode != null && this._btDelete.Enabled;
            }
        }

        public bool CanSelectAll
        {
            get
            {
                return this._PGList.ContainsFocus;
            }
        }

        /// <summary>
        /// Marks every node in the tree's Nodes collection as selected inside a batched update;
        /// exceptions are swallowed and EndUpdate always runs.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                this._PGList.BeginUpdate();
                foreach (object nod in this._PGList.Nodes)
                    ((TreeTableViewNode)nod).Selected = true;
            }
            catch { }
            finally
            {
                this._PGList.EndUpdate();
            }
        }
        public void DeleteSelectedItems()
        {
            // Reuses the button handler; the null arguments only reach SetProjectChange, which
            // ignores them.
            this._btDelete_Click(null, null);
        }
        #endregion
    }
}

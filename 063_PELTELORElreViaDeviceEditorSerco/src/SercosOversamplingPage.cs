/*
 * Shows and edits a device's oversampling settings as an editor tab page: one table lists
 * oversampling domains, and a second lists the signals of the domain selected in the first. Reload
 * builds both models from _editor.OVSData, and the domain table's selection drives
 * UpdateSignalList. Edits set _bChanged through SetProjectChange, and Save writes OVSData back to
 * the connector only when a commit is requested. Parameter changes in the frame and changes in the
 * master device only set flags or reload data, and the page rebuilds itself at its next Paint.
 * _bReloadActive keeps changes made while rebuilding from counting as user edits.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using System.Drawing;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_module_oversampling.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_oversampling.htm")]
    [AssociatedOnlineHelpTopic("SercosIII_Configuration_Editor.chm::/sercos3_module_oversampling.htm")]
    public partial class SercosOversamplingPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        #region Members
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        private Sercos3BaseEditor _editor;
        private OVSDomainModel _modelDomain;
        private OVSSignalModel _modelSignals;
        /// <summary>
        /// Set by SetProjectChange; Save clears it after a commit.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Set by a frame parameter change or by the Paint check; the next Paint reloads and clears
        /// it.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True only while Reload runs, so model updates during a rebuild do not mark the project
        /// changed.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Set by _ovsDomains_AfterEdit when the user answers No to the prompt; read and cleared by
        /// _ovsDomains_AfterEditAccepted, which then sets NumberOfSamples back to 0.
        /// </summary>
        private bool _bCancelEdit;
        #endregion


        #region Construction
        public SercosOversamplingPage()
        {
            InitializeComponent();
        }
        #endregion


        #region IEditorPage Implementation
        /// <summary>
        /// Flag for data availability.
        /// </summary>
        public bool HasData
        {
            // OVSData is checked for null before its DomainList is read; _editor must already be
            // set through Editor.
            get { return _editor.OVSData != null && _editor.OVSData.DomainList.Count > 0; }
        }

        /// <summary>
        /// Name of the tab page.
        /// </summary>
        public string PageName
        {
            get { return strings.Sercos3OversamplingPageName; }
        }

        /// <summary>
        /// Tab page icon.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Main control of the tab page.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// An identifier to distinguish standard tab pages.
        /// ("Common", "Mapping", "Channels")
        /// </summary>
        public string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIIOVERSAMPLINGPAGE; }
        }

        /// <summary>
        /// Editor reference
        /// </summary>
        public Sercos3BaseEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }
        #endregion


        /// <summary>
        /// Container frame for this editor.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // Passing null while a frame is set only detaches the ParameterChanged handler and
                // returns, so _ParentFrame keeps its old reference.
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= _ehParameterChanged;
                    return;
                }
                _ParentFrame = value;
                _ParentFrame.ParameterChanged += _ehParameterChanged;
            }
        }

        /// <summary>
        /// Id of the connector which this tab page belongs to.
        /// </summary>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        public void Reload()
        {
            try
            {
                // Set inside try so the finally block clears the flag even if building the models
                // throws.
                _bReloadActive = true;
                ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                ConnectorEditorFrame.GetConnector(ConnectorId, false);

                // Both models are rebuilt from scratch, so any earlier node state in the tables is
                // dropped.
                _modelDomain = new OVSDomainModel(_editor, _ovsDomains, _editor.MasterCycleTime != 0, false);
                _ovsDomains.Model = _modelDomain;
                _modelSignals = new OVSSignalModel(_editor, _ovsSignals, _ckbSymbolic.Checked);
                _ovsSignals.Model = _modelSignals;
                _lblRequiredCycleTime.Text = string.Empty;

                FillDomainList();
                UpdateDomainList();
                AdjustColumnWidthsDomains();

                // Selecting the first domain makes the signal table show its signals right after a
                // reload, not an empty list.
                if (_ovsDomains.Nodes.Count > 0)
                {
                    _ovsDomains.Nodes[0].Selected = true;
                    _ovsDomains.Nodes[0].EnsureVisible();
                }
                UpdateSignalList();
            }
            finally
            {
                _bReloadActive = false;
            }
        }

        private OVSDomainNode GetSelectedDomain()
        {
            // The domain table has MultiSelect off, so at most one node is selected; null means
            // nothing is selected.
            if (_ovsDomains.SelectedNodes.Count == 0)
                return null;

            TreeTableViewNode node = _ovsDomains.SelectedNodes[0];
            return _ovsDomains.GetModelNode(node) as OVSDomainNode;
        }

        private void FillDomainList()
        {
            if (_editor.OVSData == null)
                return;

            foreach (var data in _editor.OVSData.DomainList)
            {
                // A domain that is not yet oversampled is locked once its instance count reaches
                // the maximum, e.g. NbrOfInstances 2 with MaxNbrOfInstances 2 gives ReadOnly true;
                // domains already in use keep their ReadOnly value.
                if (data.NumberOfSamples == 0)
                    data.ReadOnly = data.NbrOfInstances >= data.MaxNbrOfInstances;

                _modelDomain.AddOVSDomain(data);
            }
        }

        private void UpdateDomainList()
        {
            if (_editor.OVSData == null)
                return;

            // Recomputes each domain's sample time from the master cycle, e.g. MasterCycleTime
            // 1000 with 4 samples gives SampleTime 250, and 0 samples gives 0.
            foreach (var node in _editor.OVSData.DomainList)
            {
                if (node.NumberOfSamples > 0)
                    node.SampleTime = (uint)(_editor.MasterCycleTime / node.NumberOfSamples);
                else
                    node.SampleTime = 0;
                if (node.NumberOfSamples == 0)
                    node.ReadOnly = node.NbrOfInstances >= node.MaxNbrOfInstances;
            }
            // RaiseChanged is called for every shown domain so the table picks up the new
            // SampleTime and ReadOnly values.
            foreach (TreeTableViewNode node in _ovsDomains.Nodes)
            {
                OVSDomainNode domain = _ovsDomains.GetModelNode(node) as OVSDomainNode;
                if (domain != null)
                    _modelDomain.RaiseChanged(domain);
            }

            _ovsDomains.Refresh();
        }

        private void UpdateSignalList()
        {
            // The signal table is always emptied first and refilled only from the selected domain.
            _modelSignals.ClearNodes();

            OVSDomainNode node = GetSelectedDomain();
            if (node != null)
            {
                OVSDomainData data = node.NodeData;
                if (data.NumberOfSamples > 0)
                {
                    // Required cycle time is samples times MinSampleTime divided by 1000, rounded
                    // to two decimals, e.g. 4 * 15625 gives 62.5; values of 100 or more are
                    // rounded to whole numbers, e.g. 7 * 15625 = 109.375 becomes 109.38 and then
                    // 109.
                    double fCycleTime = Math.Round(data.NumberOfSamples * data.MinSampleTime / 1000.0, 2);
                    if (fCycleTime >= 100)
                    {
                        fCycleTime = Math.Round(fCycleTime, 0);
                    }
                    _lblRequiredCycleTime.Text = string.Format(strings.LabelRequiredCycleTime,
                        fCycleTime.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo));
                }
                else
                    _lblRequiredCycleTime.Text = string.Empty;

                // A domain with no samples shows its signals but keeps all of them locked.
                bool bReadOnly = data.ReadOnly || data.NumberOfSamples == 0;

                ushort nbrActive = 0;
                foreach (var signal in data.Signals)
                    if (signal.Checked)
                        nbrActive++;
                // In an editable domain, checked signals stay editable and, once MaxSignals
                // signals are checked, every unchecked signal is locked.
                foreach (var signal in data.Signals)
                {
                    // Example: with MaxSignals 4 and 4 signals checked, every unchecked signal
                    // becomes ReadOnly; with 3 checked, all signals stay editable.
                    if (bReadOnly || signal.Checked || nbrActive < node.NodeData.MaxSignals)
                    {
                        signal.ReadOnly = bReadOnly;
                    }
                    else
                        signal.ReadOnly = true;

                    _modelSignals.AddOVSSignal(signal);
                }
                if (data.ReadOnly)
                    _lblSignalNbr.Text = strings.ToolTipAllInstancesUsed;
                else
                    _lblSignalNbr.Text = string.Format(strings.LabelNbrSignals, data.MaxSignals);

                // Select all and select none work only while the selected domain's signals can be
                // edited.
                _btSelectAll.Enabled = !bReadOnly;
                _btSelectNone.Enabled = !bReadOnly;
            }
            else
            {
                _lblSignalNbr.Text = string.Empty;
                _lblRequiredCycleTime.Text = string.Empty;
                _btSelectAll.Enabled = false;
                _btSelectNone.Enabled = false;
            }
            AdjustColumnWidthsSignals();
        }

        public void Save(bool bCommit)
        {
            // Nothing is written unless the page has changes and the caller asks to commit;
            // without a commit, _bChanged stays set for a later Save.
            if (_bChanged && bCommit)
            {
                IConnector ethConn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (ethConn != null)
                {
                    // OVS parameters are written before the mapping is created from the same
                    // OVSData.
                    SercosOversamplingHelper.SaveOVSParameter(ethConn, _editor.OVSData);

                    Sercos3ConfigHelper.CreateMapping(ethConn, _editor.Conditions.FuncGroups, _editor.OVSData);
                }
                else
                {
                    // If the connector cannot be obtained, the page reloads from the editor's
                    // data, and _bChanged is still cleared below.
                    Reload();
                }
                _bChanged = false;
            }
        }

        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // The reload is deferred to the next Paint rather than done inside the frame's event.
            _bReload = true;
        }

        private void AdjustColumnWidthsDomains()
        {
            for (int i = 0; i < _ovsDomains.Columns.Count; i++)
                _ovsDomains.AdjustColumnWidth(i, true);
        }

        private void AdjustColumnWidthsSignals()
        {
            for (int i = 0; i < _ovsSignals.Columns.Count; i++)
                _ovsSignals.AdjustColumnWidth(i, true);
        }

        /// <summary>
        /// Only the signal display changes; the checkbox does not mark the project as changed.
        /// </summary>
        private void _ckbSymbolic_CheckedChanged(object sender, EventArgs e)
        {
            _modelSignals.Symbolic = _ckbSymbolic.Checked;
            AdjustColumnWidthsSignals();
        }

        /// <summary>
        /// Runs on every paint, so the checks here and any pending reload happen whenever the page
        /// is redrawn.
        /// </summary>
        private void SercosOversamplingPage_Paint(object sender, PaintEventArgs e)
        {
            IDeviceObject owner = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            IDeviceObject master = Sercos3Notification.GetMasterDevice(owner);
            if (master != null)
            {
                long nMcyTime = SercosOversamplingHelper.GetMasterCycleTime(master);
                // Data is reloaded when the instance calculation returns true, or when the
                // master's cycle time differs from a nonzero cycle time already held by the
                // editor.
                if (_editor.CalcOversamplingInstances(owner) || (nMcyTime != _editor.MasterCycleTime && _editor.MasterCycleTime > 0))
                {
                    _editor.LoadData();
                    _bReload = true;
                }
            }
            if (_bReload)
            {
                Reload();
                _bReload = false;
            }
        }

        private void SetProjectChange(object sender, EventArgs e)
        {
            // Changes made while Reload is running are ignored.
            if (!_bReloadActive)
            {
                ConnectorEditorFrame.GetConnector(ConnectorId, true);
                _bChanged = true;
            }
        }

        private void _btSelectAll_Click(object sender, EventArgs e)
        {
            OVSDomainNode node = GetSelectedDomain();
            if (node != null)
            {
                ushort nbrActive = 0;
                foreach (var signal in node.NodeData.Signals)
                    if (signal.Checked)
                        nbrActive++;
                // Unchecked signals are checked in list order until MaxSignals are active, and the
                // rest are locked, e.g. MaxSignals 3 with 1 checked out of 5 checks the first two
                // unchecked signals and locks the remaining two.
                foreach (var signal in node.NodeData.Signals)
                {
                    if (nbrActive < node.NodeData.MaxSignals)
                    {
                        if (!signal.Checked)
                        {
                            nbrActive++;
                            // Called once for each signal that gets checked, so an all-checked
                            // domain leaves the project unchanged.
                            SetProjectChange(null, null);
                            signal.Checked = true;
                        }
                    }
                    else
                    {
                        if (!signal.Checked)
                            signal.ReadOnly = true;
                    }
                }
                _ovsSignals.Refresh();
            }
        }

        private void _btSelectNone_Click(object sender, EventArgs e)
        {
            OVSDomainNode node = GetSelectedDomain();
            if (node != null)
            {
                // Every signal is unchecked and unlocked; UpdateSignalList locks them again if the
                // domain is read-only.
                foreach (var signal in node.NodeData.Signals)
                {
                    if (signal.Checked)
                    {
                        SetProjectChange(null, null);
                        signal.Checked = false;
                    }
                    signal.ReadOnly = false;
                }
                _ovsSignals.Refresh();
            }
        }

        private void _ovsSignals_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // Any accepted signal edit marks the project changed before the lock states are
            // recomputed.
            SetProjectChange(sender, e);

            OVSDomainNode node = GetSelectedDomain();
            if (node != null)
            {
                ushort nbrActive = 0;
                foreach (var signal in node.NodeData.Signals)
                    if (signal.Checked)
                        nbrActive++;
                // Checked signals stay editable so one can be unchecked; unchecked ones are locked
                // exactly when MaxSignals are already active.
                foreach (var signal in node.NodeData.Signals)
                {
                    if (!signal.Checked)
                    {
                        signal.ReadOnly = nbrActive >= node.NodeData.MaxSignals;
                    }
                }
            }
        }

        private void _ovsDomains_SelectionChanged(object sender, EventArgs e)
        {
            UpdateSignalList();
        }

        private void _ovsDomains_AfterEdit(object sender, TreeTableViewEditEventArgs e)
        {
            _bCancelEdit = false;
            // Only a choice edit in the model column that MapColumn reports as 1 is handled, and
            // only when a domain goes from 0 samples to a nonzero value.
            if (e.Value is FixedChoiceAndValueCellTreeTableViewCellData) 
            {
                OVSDomainNode node = _ovsDomains.GetModelNode(e.Node) as OVSDomainNode;
                if (node != null && _modelDomain.MapColumn(e.ColumnIndex) == 1)
                {
                    if (node.NodeData.NumberOfSamples == 0 && (e.Value as FixedChoiceAndValueCellTreeTableViewCellData).Value != 0)
                    {
                        // The starting values can be overridden below: nMaxCConn becomes 0 when
                        // the adaption supports the configuration parameter or any SCP type masked
                        // with SCP_MASK equals SCP_FIXCFG.
                        ConnectionCheck nCheck = ConnectionCheck.Async;
                        int nMaxCConn = 1;
                        if (SercosIIIAdaption.SupportConfigurationParameter == true)
                            nMaxCConn = 0;
                        if (_editor.Filehelper != null)
                        {
                            foreach (uint scp in _editor.Filehelper.ScpTypes)
                            {
                                if ((scp & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
                                    nMaxCConn = 0;
                            }
                        }
                        IDeviceObject slave = Sercos3BaseEditor.GetSlaveDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                        if (slave != null)
                        {
                            // The slave's own connection config and connection check parameters,
                            // when present, replace the values derived above.
                            foreach (IConnector conn in slave.Connectors)
                            {
                                if (conn.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIG))
                                {
                                    IParameter paramConCfg = conn.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG);
                                    if (paramConCfg != null && !String.IsNullOrEmpty(paramConCfg.Value))
                                        int.TryParse(paramConCfg.Value, out nMaxCConn);
                                }
                                if (conn.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                                {
                                    IParameter paramConnCheck = conn.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                                    if (paramConnCheck != null && !String.IsNullOrEmpty(paramConnCheck.Value) && !String.IsNullOrEmpty(paramConnCheck.Value))
                                    {
                                        byte connectionCheck = 1;
                                        byte.TryParse(paramConnCheck.Value, out connectionCheck);
                                        nCheck = (ConnectionCheck)connectionCheck;
                                    }
                                }
                            }
                        }
                        // The prompt appears only when the slave's connection check is nonzero or
                        // its connection config is not 1.
                        if (nCheck != 0 || nMaxCConn != 1)
                        {
                            if (APEnvironment.MessageService.Prompt(strings.PromptOversamplingChange, PromptChoice.YesNo, PromptResult.Yes, "PromptOversamplingChange") == PromptResult.No)
                            {
                                // The edit is not undone here; _ovsDomains_AfterEditAccepted sees
                                // the flag and sets NumberOfSamples back to 0.
                                _bCancelEdit = true;
                                return;
                            }

                            IMetaObject obj = null;
                            try
                            {
                                //get object for modification
                                obj = APEnvironment.ObjectMgr.GetObjectToModify(slave.MetaObject.ProjectHandle, slave.MetaObject.ObjectGuid);
                                if (obj != null && obj.Object is IDeviceObject)
                                {
                                    //save new hardware configuration to device
                                    foreach (IConnector conn in (obj.Object as IDeviceObject).Connectors)
                                    {
                                        // Every slave connector with host parameters is rewritten
                                        // with default connection parameters, connection config 1
                                        // and connection check 0.
                                        if (conn.HostParameterSet.Count > 0)
                                        {
                                            SercosSlavePage.CreateConnectionDefaultParameter(conn, false);
                                            SercosSlavePage.CreateConnectionConfigParameter(conn, 1);
                                            SercosSlavePage.CreateConnectionCheckParameter(conn, 0);
                                        }
                                    }
                                }
                            }
                            catch { return; }
                            finally
                            {
                                //write object
                                if (obj != null)
                                {
                                    // The object is written back only if it is still open for
                                    // modification.
                                    if (obj.IsToModify)
                                    {
                                        APEnvironment.ObjectMgr.SetObject(obj, true, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void _ovsDomains_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.Value is FixedChoiceAndValueCellTreeTableViewCellData)
            {
                OVSDomainNode node = _ovsDomains.GetModelNode(e.Node) as OVSDomainNode;
                if (node != null && _modelDomain.MapColumn(e.ColumnIndex) == 1)
                {
                    // The user declined in AfterEdit, so the domain goes back to 0 samples and no
                    // change is recorded.
                    if (_bCancelEdit)
                    {
                        node.NodeData.NumberOfSamples = 0;
                        UpdateDomainList();
                        _bCancelEdit = false;
                    }
                    else
                    {
                        SetProjectChange(sender, e);
                        // Switching a domain off clears its signals; switching it on with none
                        // checked selects as many as MaxSignals allows.
                        if (node.NodeData.NumberOfSamples == 0)
                            _btSelectNone_Click(sender, e);
                        else
                        {
                            ushort nbrActive = 0;
                            foreach (var signal in node.NodeData.Signals)
                                if (signal.Checked)
                                    nbrActive++;
                            if (nbrActive == 0)
                                _btSelectAll_Click(sender, e);
                        }
                        UpdateSignalList();
                    }

                    // After a change, instance counts are recalculated, then NbrOfInstances is
                    // raised by one on every domain whose NumberOfSamples is above zero, and
                    // UpdateDomainList re-checks the instance limits.
                    if (_bChanged)
                    {
                        IDeviceObject owner = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                        _editor.CalcOversamplingInstances(owner, owner.MetaObject.ObjectGuid);
                        foreach (TreeTableViewNode nodeDomain in _ovsDomains.Nodes)
                        {
                            OVSDomainNode ovsDomain = _ovsDomains.GetModelNode(nodeDomain) as OVSDomainNode;
                            if (ovsDomain.NodeData.NumberOfSamples > 0)
                                ovsDomain.NodeData.NbrOfInstances++;
                        }
                    }
                    UpdateDomainList();
                }
            }
            else
                SetProjectChange(sender, e);
        }
    }
}

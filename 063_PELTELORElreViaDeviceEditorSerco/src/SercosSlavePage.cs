/*
 * Shows and edits the Sercos III slave settings that are stored as host parameters on one
 * connector of a device object, as a Windows Forms editor page. Reload reads those parameters, the
 * parent master's communication version and the SCP types from the editor's file helper into the
 * controls, and decides which panels are visible and which address ranges apply. Save writes the
 * edited values back and creates some parameters in a "General Parameters" section when they are
 * missing. The shared _bReloadActive flag stops change events raised while loading or saving from
 * marking the page dirty, and SetProjectChange sets _bChanged, which Save checks and clears. The
 * host must set ConnectorEditorFrame, ConnectorId and Editor before Reload runs, because Reload
 * reads all three.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.LanguageModel;

using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Controls.Controls;



namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Both help topics are attached to the page. The class is a UserControl that serves itself as
	/// the page control through the editor page and appearance interfaces, and all of its data
	/// lives in the host parameter set of the connector picked by _ConnectorId.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_slave_general.htm")]
	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_slave.htm")]
    public class SercosSlavePage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
    {
        #region class members

        /// <summary>
        /// Frame that hands out the edited connector. The setter casts it to
        /// IParameterSetEditorFrame so that the page can listen to its ParameterChanged event.
        /// </summary>
        IConnectorEditorFrame       _ParentFrame = null;
		/// <summary>
		/// Stays -1 until the host assigns an id. Every GetConnector call on the page passes this
		/// value.
		/// </summary>
		int							_ConnectorId = -1;

		/// <summary>
		/// Its Filehelper supplies the SCP type lists that Reload scans when cycle factor support,
		/// configuration parameter support or the SMP panel is active.
		/// </summary>
		Sercos3BaseEditor		    _editor = null;

        //variables for reload
        bool                        _bReloadActive = false;
        /// <summary>
        /// Set by SetProjectChange and cleared at the start of Save, so each batch of edits is
        /// written once.
        /// </summary>
        bool                        _bChanged = false;
        //Fieldbus specific profile
        UInt64                      _ulFsp = 0;
        /// <summary>
        /// True when the master reports topology addresses by index. Reload then shows the computed
        /// address read-only, and Save leaves the topology parameter untouched.
        /// </summary>
        bool                        _bTopoloyByIndex = false;
        /// <summary>
        /// Phase 2 parameter list read by Reload for drive slaves. The primary mode handler edits
        /// it in place and saves it back.
        /// </summary>
        ArrayList                   _arrayPhase2 = null;
        /// <summary>
        /// Master cycle time read during Paint. While it is 0, CalcResultCycleTime leaves the
        /// result label unchanged.
        /// </summary>
        uint _uiMasterCycleTime = 0;
        /// <summary>
        /// Set when any SCP type matches SCP_VARCFG. Reload does not reset it, so after it is set
        /// it stays set for the lifetime of the page.
        /// </summary>
        bool _bHasVarCfg = false;

        /// <summary>
        /// Model for the SMP connection tree. Reload creates a new one each time the SMP panel is
        /// shown.
        /// </summary>
        SMPConfigModel _model = null;
        /// <summary>
        /// Last value given to IsOnline, kept so that the tree's ReadOnly flag changes only on a
        /// real transition.
        /// </summary>
        protected bool _bIsOnline = false;
        /// <summary>
        /// Raised by _ehParameterChanged when SMP connection counts change. The tree's Paint
        /// handler consumes it by reloading.
        /// </summary>
        bool _bSMPChanged = false;

        #endregion

        #region designer members

        /// <summary>
        /// Holds designer components such as the tooltip, and Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private Label _lblTopologicalAddress;
        private Label _lblLogicalAddress;
        private CheckBox _ckbSlaveOptional;
        private Label label1;
        private Label label8;
        private TextBox _tbDeviceName;
        private Label label6;
        private TextBox _tbDeviceID;
        private Label label7;
        private TextBox _tbVendorName;
        private Label label5;
        private TextBox _tbVendorCode;
        private Label label4;
        private TextBox _tbTopAddress;
        private TextBox _tbFSPType;
        private PictureBox pictureBox1;
        private NumericUpDown _numTopAddress;
        private NumericUpDown _numSercosAddress;
        private CheckBox _ckbVendorID;
        private GroupBox groupBox2;
        private CheckBox _ckbDeviceID;
        private GroupBox _grpDrive;
        private Label label2;
        private ComboBox _comboPrimaryMode;
        private ToolTip toolTip1;
        private GroupBox _grpSettings;
        private Label _lblResultTime;
        private NumericUpDown _numCycleFactor;
        private Label _lblCyleFactor;
        private Panel panel1;
        private Panel _panelSettings;
        private Panel _panelDrive;
        private Panel _panelLabels;
        private Panel _panelIdentification;
        private Panel _panelParameter;
        private GroupBox _grpParameter;
        private CheckBox _ckbDefault;
        /// <summary>
        /// Its two items come from resources. The stored configuration index selects one of them.
        /// </summary>
        private ComboBox _cbConfiguration;
        private Label label9;
        private Panel _panelSMP;
        /// <summary>
        /// Lists one node per SMP connection that Reload finds. Save reads each node back to write
        /// connection lengths.
        /// </summary>
        private TreeTableView _parametersTree;
        /// <summary>
        /// Connection check choices shown when cycle factor support is on. Reload rebuilds the
        /// items from the SCP types.
        /// </summary>
        private ComboBox _cbxConnectionSetting;
        private Label label10;
        private Panel _panelModuleDiagnosis;
        private GroupBox _grpModuleDiagnosis;
        private CheckBox _ckbEnableModuleDiagnosis;
        /// <summary>
        /// Second connection check combo, used when configuration parameter support is on. It
        /// shares its change handler with _cbxConnectionSetting.
        /// </summary>
        private ComboBox _cbxConnectionSetting1;
        private Label label3;
        private NumericUpDown _numLogicalAddress;

        #endregion

        #region constructor
		/// <summary>
		/// Only builds the controls. No data is loaded until the host sets the frame, the connector
		/// id and the editor, and then calls Reload.
		/// </summary>
		public SercosSlavePage()
		{
			InitializeComponent();

        }

        #endregion

        #region public properties

		/// <summary>
		/// The frame must implement IParameterSetEditorFrame, otherwise the casts in the setter
		/// throw InvalidCastException.
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
			set 
			{
                // Passing null while a frame is set only unsubscribes the handler. The old
                // reference stays in _ParentFrame and the method returns before any assignment.
                if (value == null && _ParentFrame != null)
                {
                    ((IParameterSetEditorFrame)_ParentFrame).ParameterChanged -= _ehParameterChanged;

                    return;
                }

				// Once a new frame is stored the page subscribes to its ParameterChanged event, so
				// address and SMP parameter changes made elsewhere reach _ehParameterChanged.
				_ParentFrame = value;
                ((IParameterSetEditorFrame)_ParentFrame).ParameterChanged += _ehParameterChanged;



            }
		}

		/// <summary>
		/// Selects which connector of the frame this page edits, for both reading (GetConnector
		/// with false) and writing (with true).
		/// </summary>
		public int ConnectorId
		{
			set
			{
				_ConnectorId = value;

			}
			get
			{
				return _ConnectorId;
			}

		}

		/// <summary>
		/// Must be set before Reload whenever the SCP type lists are read, because Reload reaches
		/// _editor.Filehelper without a null check.
		/// </summary>
		public Sercos3BaseEditor Editor
		{
			set
			{
				_editor = value;
			}
			get
			{
				return _editor;
			}
		}

		#endregion

		#region IDeviceSetupPage Members
        /// <summary>
        /// The page is itself the control that the host embeds.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// No icon is supplied for the page tab.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Localized tab caption.
        /// </summary>
        public string PageName
        {
            get { return strings.Sercos3SlavePageName; }
        }
        #endregion
        #region implementation of IParameterSetEditorFrame


        /// <summary>
        /// Reacts to parameter changes reported by the frame. Address and device number changes
        /// reload the page at once, while SMP connection count changes only set _bSMPChanged so the
        /// reload happens on the next paint of the tree.
        /// </summary>
        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Reload returns early while _bReloadActive is set, so these events cause no nested
            // reload while Save is writing the same parameters.
            if (e.Parameter.Id == Sercos3Constants.SERCOS_SLAVESERCOSADDRESS
                || e.Parameter.Id == Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS
                || e.Parameter.Id == Sercos3Constants.SERCOS_SLAVEPOSSIBLESERCADDRLIST
                || e.Parameter.Id == Sercos3Constants.SERCOS_SLAVEDEVICENUMBER)
                Reload();
            // The SMP reload is deferred because the tree is rebuilt from the connector's
            // connections, and _parametersTree_Paint picks up the flag later.
            if (e.Parameter.Id == Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP ||
                e.Parameter.Id == Sercos3Constants.NUMBEROFCONNECTIONS)
            {
                _bSMPChanged = true;
            }
        }
        #endregion
        #region implementation of ISetupTopic Members

        /// <summary>
        /// Copies the connector's host parameters into the controls, in this order: visibility and
        /// address ranges, connection check combos, configuration settings, addresses and identity
        /// texts, the drive mode, the cycle factor, the SMP tree and module diagnosis.
        /// _bReloadActive is held during the whole method so that value changes made here do not
        /// mark the page dirty.
        /// </summary>
        public void Reload()
        {
            // Guards against reentry, because setting control values fires handlers and some
            // handlers call Reload again.
            if (_bReloadActive)
                return;
            // Fetches the connector read-only (false), unlike Save, which asks for a writable one.
            IConnector con = ConnectorEditorFrame.GetConnector(_ConnectorId, false);
            // Set only after the connector is fetched. Every path out of the method clears it
            // again.
            _bReloadActive = true;
            string st;
            if (con != null)
            {
                // Adaption flags decide whether the label check and optional slave controls are
                // shown at all.
                _panelLabels.Visible = !SercosIIIAdaption.HideCheckLabels;
                _ckbSlaveOptional.Visible = SercosIIIAdaption.SupportOptionalSlaves;
                // When no logical address is shown, the Sercos address and topology address
                // spinners are used, both limited to 1 through 253.
                if (!SercosIIIAdaption.ShowLogicalAddress)
                {
                    _numLogicalAddress.Visible = false;
                    _lblLogicalAddress.Visible = false;
                    _tbTopAddress.Visible = false;
                    _lblTopologicalAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _numTopAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _numSercosAddress.Visible = true;
                    _numTopAddress.Minimum = 1;
                    _numTopAddress.Maximum = 253;
                    _numSercosAddress.Minimum = 1;
                    _numSercosAddress.Maximum = 253;

                    string stValue;

                    // The slave's parent object is read and treated as the master device when it
                    // is an IDeviceObject.
                    IDeviceObject slave = con.GetDeviceObject();
                    Guid parentGuid = slave.MetaObject.ParentObjectGuid;
                    IMetaObject metaSlave = APEnvironment.ObjectMgr.GetObjectToRead(slave.MetaObject.ProjectHandle, parentGuid);
                    if (metaSlave != null && metaSlave.Object is IDeviceObject)
                    {
                        IDeviceObject masterDevice = (IDeviceObject)metaSlave.Object;
                        // When the master assigns topology by index, the spinner is swapped for a
                        // read-only text box filled with the computed index, and the stored
                        // topology parameter is ignored further down.
                        _bTopoloyByIndex = Sercos3ConfigHelper.TopologyAddressByIndex(masterDevice);
                        if (_bTopoloyByIndex == true)
                        {
                            _numTopAddress.Visible = false;
                            _tbTopAddress.Visible = true;
                            _tbTopAddress.ReadOnly = true;
                            _tbTopAddress.Text = Sercos3ConfigHelper.GetTopologyAddressByIndex(slave).ToString();
                        }

                        // Scans every master connector. If several carry the com version
                        // parameter, the last one decides the enabled state.
                        foreach (IConnector subCon in masterDevice.Connectors)
                        {
                            if (subCon.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
                            {
                                stValue = subCon.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION).Value;

                                try
                                {
                                    UInt64 ulComVersion;

                                    // TryParse leaves 0 on empty or unparsable text. Such a value
                                    // takes the first branch, with the Sercos address enabled and
                                    // the topology address disabled.
                                    UInt64.TryParse(stValue, out ulComVersion);
                                    if (ulComVersion == 0) //CoE interface
                                    {
                                        _numSercosAddress.Enabled = true;
                                        _numTopAddress.Enabled = false;
                                    }
                                    else
                                    {
                                        _numSercosAddress.Enabled = true;
                                        _numTopAddress.Enabled = true;
                                    }
                                }
                                catch
                                {
                                }

                            }
                        }
                    }

                }
                else
                {
                    // With the logical address shown, the topology address appears only as the
                    // read-only text box, and the Sercos and logical address spinners start at 1
                    // through 253.
                    _lblTopologicalAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _tbTopAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _numLogicalAddress.Visible = true;
                    _numLogicalAddress.Minimum = 1;
                    _numLogicalAddress.Maximum = 253;
                    _lblLogicalAddress.Visible = true;
                    _numTopAddress.Visible = false;
					_numSercosAddress.Visible = true;
					_numSercosAddress.Minimum = 1;
					_numSercosAddress.Maximum = 253;

					// When a callback is registered, its out values replace the default ranges for
					// the Sercos and logical address spinners. Stored addresses outside them are
					// then ignored below.
					DeviceEditorSercos3Callback callback = SercosIIIAdaption.SercosCallback;
					if (callback != null)
					{
						IDeviceObject slaveDevice = con.GetDeviceObject();
						IDeviceObject masterDevice = Sercos3Notification.GetMasterDevice(slaveDevice);
						if(masterDevice != null)
						{
							decimal min, max, logMin, logMax;

							callback(masterDevice.MetaObject.ProjectHandle, masterDevice.MetaObject.ObjectGuid, out min, out max, out logMin, out logMax);
							// Raising Minimum above the current Value makes NumericUpDown move
							// Value to Minimum. The ValueChanged event this fires is ignored
							// because _bReloadActive is set.
							_numSercosAddress.Minimum = min;
							_numSercosAddress.Maximum = max;
							_numLogicalAddress.Minimum = logMin;
							_numLogicalAddress.Maximum = logMax;
						}
					}
                }

                // Hidden by default. The settings panel appears only if a WD or SYNC SCP type is
                // found below.
                _panelSettings.Visible = false;

                if (SercosIIIAdaption.SupportCycletimeFactor)
                {
                    // The item list is rebuilt on each reload. Async is always item 0 and is the
                    // fallback selection.
                    _cbxConnectionSetting.Items.Clear(); // Format for parameter:S-0-1001.0.802,
                    ConnectionItem item = new ConnectionItem();
                    item.Text = strings.ConnectionSettingType2;
                    item.Value = ConnectionCheck.Async; // SCP_2
                    _cbxConnectionSetting.Items.Add(item);
                    // Adds one Async_WD item for each matching SCP type. Two WD entries in
                    // ScpTypes would therefore give two Async_WD items.
                    foreach (uint uiSCPType in _editor.Filehelper.ScpTypes)
                    {
                        if ((uiSCPType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_WD)
                        {
                            _panelSettings.Visible = true;
                            item = new ConnectionItem();
                            item.Text = strings.ConnectionSettingType1;
                            item.Value = ConnectionCheck.Async_WD; // SCP_1
                            _cbxConnectionSetting.Items.Add(item);
                        }
                    }
                    // SCP_4 has priority
                    foreach (uint uiSCPType in _editor.Filehelper.ScpTypes)
                    {
                        // Sync items are added after all WD items. Item positions matter, because
                        // CheckForOversampling compares SelectedIndex with 2.
                        if ((uiSCPType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_SYNC)
                        {
                            _panelSettings.Visible = true;
                            item = new ConnectionItem();
                            item.Text = strings.ConnectionSettingClockSync;
                            item.Value = ConnectionCheck.Sync; // SCP_4

                            _cbxConnectionSetting.Items.Add(item);
                        }
                    }
                    // Selects Async first, so that a missing or unmatched stored value leaves a
                    // valid selection.
                    _cbxConnectionSetting.SelectedIndex = 0;
                    // take connection setting from connector - default CE_DEFAULT
                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                    {
                        // SCP_2 = "DEV_NR4"
                        // SCP_1 = "DEV_NR5";
                        // SCP_4 = "DEV_NR6"
                        // CC_DEFAULT = 1;
                        // CC_SETVALUE = 1
                        // CC_SCP_MINIMUM = 3;
                        // CC_SCP_SYNC = 4;
                        IParameter par = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                        // Default is used only when the value is empty. A non-numeric or too large
                        // value such as "300" makes TryParse set byTmp to 0, and a value that
                        // matches no item leaves index 0 selected.
                        byte byTmp = (byte)ConnectionCheck.Default;
                        if (!string.IsNullOrEmpty(par.Value))
                        {
                            byte.TryParse(par.Value, out byTmp);
                        }
                        ConnectionCheck cc = (ConnectionCheck)byTmp;

                        // The loop does not break, so when duplicate items match, the last one
                        // ends up selected.
                        for (int i = 0; i < _cbxConnectionSetting.Items.Count; i++)
                        {
                            if (((ConnectionItem)_cbxConnectionSetting.Items[i]).Value == cc)
                                _cbxConnectionSetting.SelectedIndex = i;
                        }
                    }
                }
                // Hidden unless configuration parameter support is on. Drive slaves hide it again
                // further down.
                _panelParameter.Visible = false;

                if (SercosIIIAdaption.SupportConfigurationParameter)
                {
                    _panelParameter.Visible = true;
                    // Both controls start disabled. They are enabled only when a VARCFG type
                    // exists or the connection combo has more than one item, and only if the
                    // default checkbox is clear.
                    _cbConfiguration.Enabled = false;
                    _cbxConnectionSetting1.Enabled = false;
                    _cbxConnectionSetting1.Items.Clear(); // Format for parameter:S-0-1001.0.802,
                    ConnectionItem item = new ConnectionItem();
                    item.Text = strings.ConnectionSettingType2;
                    item.Value = ConnectionCheck.Async; // SCP_2
                    _cbxConnectionSetting1.Items.Add(item);
                    //These SCPs should be  supported by all slaves
                    foreach (uint uiSCPType in _editor.Filehelper.ScpTypes)
                    {
                        // SCP_VARCFG is the only condition that enables the configuration combo
                        // and sets _bHasVarCfg.
                        if ((uiSCPType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_VARCFG)
                        {
                            _cbConfiguration.Enabled = true;
                            _bHasVarCfg = true;
                        }
                        if ((uiSCPType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_WD)
                        {
                            item = new ConnectionItem();
                            item.Text = strings.ConnectionSettingType1;
                            item.Value = ConnectionCheck.Async_WD; // SCP_1
                            _cbxConnectionSetting1.Items.Add(item);
                        }
                    }
                    // SCP_4 has priority
                    foreach (uint uiSCPType in _editor.Filehelper.ScpTypes)
                    {
                        // As in the first combo, Sync items follow the WD items, so their
                        // positions depend on how many WD types were found.
                        if ((uiSCPType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_SYNC)
                        {
                            item = new ConnectionItem();
                            item.Text = strings.ConnectionSettingClockSync;
                            item.Value = ConnectionCheck.Sync; // SCP_4
                            _cbxConnectionSetting1.Items.Add(item);
                        }
                    }
                    // Index 0 is Async, the fallback when no stored connection check matches.
                    _cbxConnectionSetting1.SelectedIndex = 0;
                    // take connection setting from connector - default CE_DEFAULT
                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                    {
                        // SCP_2 = "DEV_NR4"
                        // SCP_1 = "DEV_NR5";
                        // SCP_4 = "DEV_NR6"
                        // CC_DEFAULT = 1;
                        // CC_SETVALUE = 1
                        // CC_SCP_MINIMUM = 3;
                        // CC_SCP_SYNC = 4;
                        IParameter par = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                        // Same parsing as for the first combo. Empty gives Default, and an
                        // unparsable value gives 0.
                        byte byTmp = (byte)ConnectionCheck.Default;
                        if (!string.IsNullOrEmpty(par.Value))
                        {
                            byte.TryParse(par.Value, out byTmp);
                        }
                        ConnectionCheck cc = (ConnectionCheck)byTmp;

                        for (int i = 0; i < _cbxConnectionSetting1.Items.Count; i++)
                        {
                            if (((ConnectionItem)_cbxConnectionSetting1.Items[i]).Value == cc)
                                _cbxConnectionSetting1.SelectedIndex = i;
                        }
                    }
                    // Default configuration is assumed until a stored flag says otherwise.
                    _ckbDefault.Checked = true;
                    // take config default from connector
                    {
                        // GetParameter is called directly here, so a missing parameter shows up as
                        // null rather than being caught by Contains.
                        IParameter parameter = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT);
                        if (parameter != null && !string.IsNullOrEmpty(parameter.Value))
                        {
                            bool bValue;
                            // bool.TryParse ignores case, so "True" and "false" are both accepted.
                            // Any other text gives false and clears the checkbox.
                            bool.TryParse(parameter.Value, out bValue);
                            _ckbDefault.Checked = bValue;
                        }

                        // take config index from connector

                        parameter = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG);
                        if (parameter != null && !string.IsNullOrEmpty(parameter.Value))
                        {
                            int iValue;
                            int.TryParse(parameter.Value, out iValue);
                            // The stored value is used directly as an index into the two designer
                            // items, so it is expected to be 0 or 1. Unparsable text gives 0.
                            _cbConfiguration.SelectedIndex = iValue;
                        }

                        // The enabled states are recomputed after the stored values are applied,
                        // so a checked default keeps both combos locked.
                        if (_bHasVarCfg)
                            _cbConfiguration.Enabled = !_ckbDefault.Checked;
                        if (_cbxConnectionSetting1.Items.Count > 1)
                            _cbxConnectionSetting1.Enabled = !_ckbDefault.Checked;
                        // A checked default overrides any stored configuration index with the
                        // first item.
                        if (_ckbDefault.Checked)
                            _cbConfiguration.SelectedIndex = 0;
                    }
                }


                // The slave counts as optional only when the stored text equals "true" in any
                // letter case.
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEOPTIONAL))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEOPTIONAL).Value;

                    try
                    {
                        _ckbSlaveOptional.Checked = (string.Compare(st, "true", StringComparison.OrdinalIgnoreCase) == 0);
                    }
                    catch
                    {
                        // wrong format - nothing todo
                    }
                }

                // Non-numeric or out-of-range addresses are ignored, so the spinner keeps its
                // previous value.
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                {
                    IParameter param = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS);

                    if (!string.IsNullOrEmpty(param.Value))
                    {
                        try
                        {
                            int itmp;

                            if (Int32.TryParse(param.Value, out itmp))
                            {
                                // The check uses the spinner's current range, which the callback
                                // may have changed earlier in this method.
                                if (itmp >= _numSercosAddress.Minimum && itmp <= _numSercosAddress.Maximum)
                                    _numSercosAddress.Value = itmp;
                            }
                        }
                        catch
                        {
                            // wrong format - nothing todo
                        }
                    }
                }

                // The device number fills the logical address spinner under the same range check
                // as the Sercos address.
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER))
                {
                    IParameter param = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER);

                    if (!string.IsNullOrEmpty(param.Value))
                    {
                        try
                        {
                            int itmp;

                            if (Int32.TryParse(param.Value, out itmp))
                            {
                                if (itmp >= _numLogicalAddress.Minimum && itmp <= _numLogicalAddress.Maximum)
                                    _numLogicalAddress.Value = itmp;
                            }
                        }
                        catch
                        {
                            // wrong format - nothing todo
                        }
                    }
                }

                // The raw text goes into the text box and the parsed value into the spinner. Parse
                // failures and values outside the spinner's range, which NumericUpDown rejects
                // with an exception, are swallowed, so the spinner keeps its old value.
                if (_bTopoloyByIndex == false && con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS).Value;
                    _tbTopAddress.Text = st;
                    try
                    {
                        _numTopAddress.Value = int.Parse(st);
                    }
                    catch
                    {
                        // wrong format - nothing todo
                    }
                }

                // Single quotes are removed for display, so a stored 'ABC' is shown as ABC.
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEVENDORNAME))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEVENDORNAME).Value;
                    _tbVendorName.Text = st.Replace("'", "");
                }

                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEVENDORCODE))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEVENDORCODE).Value;
                    _tbVendorCode.Text = st.Replace("'", "");
                }

                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICENAME))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICENAME).Value;
                    _tbDeviceName.Text = st.Replace("'", "");
                }


                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICEID))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICEID).Value;
                    _tbDeviceID.Text = st.Replace("'", "");
                }

                // The type is parsed with the IEC converter, so IEC integer literals are accepted,
                // and shown in decimal as UDINT. A value outside the uint range throws in
                // Convert.ToUInt32 and is swallowed, and _ulFsp then keeps its previous value.
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEFSPTYPE))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEFSPTYPE).Value;

                    try
                    {
                        TypeClass tmp;
                        object val;

                        APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(st, out val, out tmp);

                        _ulFsp = Convert.ToUInt32(val);

                        IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
                        _tbFSPType.Text = conv.GetInteger(_ulFsp, TypeClass.UDINT);


                    }
                    catch
                    {
                        // wrong format - nothing todo
                    }
                }

                // Bit 0 drives the vendor check and bit 1 the device check. A stored 3 checks both
                // boxes and a stored 2 checks only the device box.
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVELABELCHECK))
                {
                    st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVELABELCHECK).Value;

                    try
                    {
                        TypeClass tmp;
                        object val;

                        APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(st, out val, out tmp);

                        UInt32 ui = Convert.ToUInt32(val);

                        if ((ui & 0x1) != 0)
                            _ckbVendorID.Checked = true;
                        else
                            _ckbVendorID.Checked = false;

                        if ((ui & 0x2) != 0)
                            _ckbDeviceID.Checked = true;
                        else
                            _ckbDeviceID.Checked = false;

                    }
                    catch
                    {
                        // wrong format - nothing todo
                    }
                }
            }

            // This block runs even when no connector was found, in which case it uses the _ulFsp
            // left by an earlier reload.
            _panelDrive.Visible = false;
            // Read drive specific data
            if ((_ulFsp & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
            {
                // Drive slaves show the primary mode panel instead of the configuration parameter
                // panel.
                _panelParameter.Visible = false;

                if (!SercosIIIAdaption.HideDriveOpMode)
                {
                    _comboPrimaryMode.Items.Clear();
                    Sercos3ConfigHelper helper = new Sercos3ConfigHelper(con);

                    // The current mode is taken from the phase 2 entry whose Bin is 32. Without
                    // that entry the drive panel stays hidden.
                    _arrayPhase2 = helper.GetParametersPhase2();
                    bool bFound = false;
                    uint uiCurrentMode = 0;

                    if (_arrayPhase2 != null)
                    {
                        foreach (IDNITEM item in _arrayPhase2)
                        {
                            if (item.EIDN.Bin == 32)// S-0-0032
                            {
                                bFound = true;
                                // An unparsable mode gives 0, which matches no fixed entry and so
                                // becomes a user-defined entry.
                                uint.TryParse(item.stValue, out uiCurrentMode);

                                break;
                            }
                        }
                    }
                    if (bFound)
                    {
                        // Six fixed modes are listed. Clearing the items beforehand leaves
                        // SelectedItem null, so the null test below detects a mode that is not in
                        // the list.
                        PrimaryModeObjects mode = new PrimaryModeObjects(1, strings.PrimaryMode1);

                        _comboPrimaryMode.Items.Add(mode);
                        mode = new PrimaryModeObjects(2, strings.PrimaryMode2);
                        _comboPrimaryMode.Items.Add(mode);
                        mode = new PrimaryModeObjects(3, strings.PrimaryMode3);
                        _comboPrimaryMode.Items.Add(mode);
                        mode = new PrimaryModeObjects(4, strings.PrimaryMode4);
                        _comboPrimaryMode.Items.Add(mode);
                        mode = new PrimaryModeObjects(11, strings.PrimaryMode11);
                        _comboPrimaryMode.Items.Add(mode);
                        mode = new PrimaryModeObjects(12, strings.PrimaryMode12);
                        _comboPrimaryMode.Items.Add(mode);
                        int iIndex = 0;
                        foreach (object o in _comboPrimaryMode.Items)
                        {
                            if (((PrimaryModeObjects)o).Mode == uiCurrentMode)
                            {
                                _comboPrimaryMode.SelectedIndex = iIndex;
                                break;
                            }
                            iIndex++;
                        }

                        //if no valid opmode found then add userdefined opmode
                        if (_comboPrimaryMode.SelectedItem == null)
                        {
                            // For example, a stored mode of 7 matches none of 1, 2, 3, 4, 11 or
                            // 12, so a seventh entry carrying 7 is appended and selected.
                            mode = new PrimaryModeObjects(uiCurrentMode, strings.PrimaryModeUser);
                            iIndex = _comboPrimaryMode.Items.Add(mode);
                            _comboPrimaryMode.SelectedIndex = iIndex;
                        }
                        _panelDrive.Visible = true;
                    }
                }
            }

            // The range is set before the stored factor is checked against it.
            _numCycleFactor.Minimum = 1;
            _numCycleFactor.Increment = 1;
            _numCycleFactor.Maximum = 65535;

            // With no connector, the remaining sections are skipped, and the flag is cleared here
            // because the method's final reset is not reached.
            if (con == null)
            {
                _bReloadActive = false;
                return;
            }

            // take cycle factor from connector
            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR))
            {
                string strValue = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR).Value;
                if (!string.IsNullOrEmpty(strValue))
                {
                    uint uiValue;
                    // An unparsable value gives 0, which is below the minimum of 1 and is
                    // therefore ignored.
                    UInt32.TryParse(strValue, out uiValue);
                    if (uiValue >= _numCycleFactor.Minimum && uiValue <= _numCycleFactor.Maximum)
                    {
                        _numCycleFactor.Value = uiValue;
                    }
                }
            }

            // The SMP tree is shown only for connectors that carry the safety connection count
            // parameter.
            _panelSMP.Visible = con.HostParameterSet.Contains(Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP);
            if (_panelSMP.Visible)
            {
                // A new model is built on every reload, so nodes from earlier reloads are
                // discarded.
                _model = new SMPConfigModel(_parametersTree);
                _parametersTree.Model = _model;

                _model.Clear();
                uint uiConnection = 0;
                EIDN EIDNTmp = new EIDN();
                // Container limits are taken only from the first SCPType entry, and no nodes are
                // added when the file helper has none.
                List<SMPConnection> lstConnections = Sercos3Notification.LoadConnections(con);
                if (_editor.Filehelper.SCPType != null && _editor.Filehelper.SCPType.Length > 0)
                {
                    SCPType scpType = _editor.Filehelper.SCPType[0];
                    foreach (SMPConnection con2 in lstConnections)
                    {
                        bool bFound = false;
                        // Save adds the same 2 back when writing. A stored length of 10 shows as 8
                        // and is saved again as 10.
                        con2.uiLengthOfConnection -= 2; //Subtract 2 byte CRC-Checksum to Line 2

                        // A connection qualifies if any of its parameters is IDN1101 or IDN1517 as
                        // an S parameter in parameter set 0.
                        foreach (uint uiPara in con2.liConnections)
                        {
                            EIDNTmp.Bin = uiPara;
                            if (EIDNTmp.uiIDN == Sercos3Constants.IDN1101 || EIDNTmp.uiIDN == Sercos3Constants.IDN1517)
                            {
                                if (EIDNTmp.bPParameter == false && EIDNTmp.usParamSet == 0)//S-x-1101 S-x-1517 S-x-1514
                                {
                                    //Insert TypeClass and other properties from SCPType
                                    if (scpType != null && scpType is SubDeviceTypeSCP)
                                    {
                                        SubDeviceTypeSCP scpSub = scpType as SubDeviceTypeSCP;
                                        if (scpSub.Classes != null && scpSub.Classes.SercosMessagingProtocol != null)
                                        {
                                            // uiConnection counts the connections that qualified
                                            // so far, so the n-th qualifying connection takes its
                                            // min and max lengths from Container[n-1] when the
                                            // array is long enough.
                                            if (scpSub.Classes.SercosMessagingProtocol.Container.Length > uiConnection)
                                            {
                                                SCP_SMP_StructureTypeContainer container = scpSub.Classes.SercosMessagingProtocol.Container[uiConnection];
                                                con2.uiMinLengthOfContainer = (ushort)container.MinLengthOfContainer;
                                                con2.uiMaxLengthOfContainer = (ushort)container.MaxLengthOfContainer;

                                            }
                                        }
                                    }
                                    bFound = true;
                                }
                            }
                        }
                        if (bFound == true)
                        {
                            // Incremented before AddNode, so node numbers start at 1.
                            ++uiConnection;
                            _model.AddNode(uiConnection, con2);
                        }
                    }
                }
                // Column widths are fitted after all nodes are in the model.
                AdjustColumnWidths();
            }

            // Hidden unless the connector carries the module diagnosis parameter. Empty text
            // leaves the checkbox as it was.
            _panelModuleDiagnosis.Visible = false;
            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MODULEDIAGNOSIS))
            {
                _panelModuleDiagnosis.Visible = true;
                st = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS).Value;
                if (!string.IsNullOrEmpty(st))
                {
                    bool bValue;
                    bool.TryParse(st, out bValue);
                    _ckbEnableModuleDiagnosis.Checked = bValue;
                }
            }
               
            // Cleared only at the end, so change events fired by any control update above do not
            // reach SetProjectChange.
            _bReloadActive = false;
        }

        /// <summary>
        /// Fits every column of the SMP tree to its content. Reload calls it after rebuilding the
        /// model.
        /// </summary>
        void AdjustColumnWidths()
        {
            for (int iColumn = 0; iColumn < _parametersTree.Columns.Count; iColumn++)
            {
                _parametersTree.AdjustColumnWidth(iColumn, true);
            }
        }


        /// <summary>
        /// Writes the control values to the writable connector only when something changed since
        /// the last save. bCommit is not read. _bReloadActive is held during the writes so that the
        /// ParameterChanged events they fire do not trigger a reload.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_bChanged == true)
            {
                // Cleared before the connector is fetched, so a null connector drops the pending
                // change.
                _bChanged = false;
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    _bReloadActive = true;

                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEOPTIONAL))
                    {
                        con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEOPTIONAL).Value = _ckbSlaveOptional.Checked.ToString();
                    }

                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                    {
                        // The spinner's Text is written, which is the displayed value, not Value.
                        con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS).Value = _numSercosAddress.Text;
                    }

                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER))
                    {
                        con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER).Value = _numLogicalAddress.Text;
                    }

                    // The topology address is kept only when it is neither computed by index nor
                    // hidden, and in those cases the stored parameter is left as it is.
                    if (_bTopoloyByIndex == false && con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS) && !SercosIIIAdaption.HideTopologyAddress)
                    {
                        con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS).Value = _numTopAddress.Text;
                    }

                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVELABELCHECK))
                    {
                        // Builds the same bit layout that Reload reads. Both boxes checked gives 1
                        // | 2 = 3.
                        UInt32 ui = 0;

                        if (_ckbVendorID.Checked == true)
                            ui |= 0x1;
                        if (_ckbDeviceID.Checked == true)
                            ui |= 0x2;

                        con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVELABELCHECK).Value = ui.ToString();
                    }
                    // The cycle factor parameter is created when it is missing. The connection
                    // check parameter is written only if Reload has filled the connection combo.
                    if (SercosIIIAdaption.SupportCycletimeFactor)
                    {
                        IParameter par = null;
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR))
                        {
                            par = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR);
                        }
                        else
                        {
                            // S-0-1043.X.13
                            IParameterSet2 cfg = null;
                            IStringTable table = null;
                            try
                            {
                                // If the host parameter set is not an IParameterSet2, the cast
                                // throws, cfg stays null and no parameter is created or written.
                                cfg = (IParameterSet2)(con.HostParameterSet);
                                table = cfg.StringTable;
                            }
                            catch { }
                            if (cfg != null)
                            {
                                // New parameters get a fixed English name, an empty description,
                                // read-write access and the type std:UINT.
                                IStringRef name = table.CreateStringRef("", "", "Cycle time factor");
                                IStringRef desc = table.CreateStringRef("", "", "");
                  
                                IParameterSection2 sec = SectionHelper.GetOrCreateSection(cfg, null, "General Parameters");
                                if (sec != null)
                                    par = (IParameter)cfg.AddParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR, name, desc, AccessRight.ReadWrite, AccessRight.ReadWrite,
                                        ChannelType.Standard, "std:UINT", sec);
                            }

                        }

                        if (par != null)
                        {
                            // The decimal spinner value is written as plain text, for example "4".
                            par.Value = _numCycleFactor.Value.ToString();
                        }

                        // An empty combo means Reload never populated it, so no connection check
                        // is stored from this path.
                        if (_cbxConnectionSetting.Items.Count > 0)
                        {
                            par = null;
                            // S-0-1043.X.14
                            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                            {
                                par = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                            }
                            else
                            {
                                IParameterSet2 cfg = null;
                                IStringTable table = null;
                                try
                                {
                                    cfg = (IParameterSet2)(con.HostParameterSet);
                                    table = cfg.StringTable;
                                }
                                catch { }
                                if (cfg != null)
                                {
                                    IStringRef name = table.CreateStringRef("", "", "Connection check mode");
                                    IStringRef desc = table.CreateStringRef("", "", "");

                                    IParameterSection2 sec = SectionHelper.GetOrCreateSection(cfg, null, "General Parameters");
                                    if (sec != null)
                                        par = (IParameter)cfg.AddParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK, name, desc, AccessRight.ReadWrite, AccessRight.ReadWrite,
                                            ChannelType.Standard, "std:USINT", sec);
                                }

                            }

                            if (par != null) 
                            {
                                byte byValue = 0;
                                ConnectionItem connCheck;

                                connCheck = _cbxConnectionSetting.SelectedItem as ConnectionItem;
                                if( connCheck != null)
                                {
                                    // The enum value is stored as a byte. With no selection, 0 is
                                    // written.
                                    byValue = (byte)((int)connCheck.Value);
                                }
                                par.Value = byValue.ToString();
                            }

                        }

                    }

                    // Writes the default flag, the configuration index and the second connection
                    // check. When both adaption flags are on, this write comes after the one
                    // above, so _cbxConnectionSetting1 decides the stored connection check.
                    if (SercosIIIAdaption.SupportConfigurationParameter)
                    {
                        CreateConnectionDefaultParameter(con, _ckbDefault.Checked);
                        CreateConnectionConfigParameter(con, _cbConfiguration.SelectedIndex);

                        byte byValue = 0;
                        ConnectionItem item;
                        item = _cbxConnectionSetting1.SelectedItem as ConnectionItem;
                        if (item != null)
                        {
                            byValue = (byte)((int)item.Value);
                        }
                        CreateConnectionCheckParameter(con, byValue);
                    }

                    // For each tree node, the 2 bytes that Reload removed are added back into the
                    // connection length subelement of the matching parameter. A shown 8 is stored
                    // as 10.
                    foreach (TreeTableViewNode node in _parametersTree.Nodes)
                    {
                        SMPNode myNode = (SMPNode)_parametersTree.GetModelNode(node);
                        IParameter par = con.HostParameterSet.GetParameter(myNode.Connection.lParameterID);
                        if (par != null && par.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH))
                        {
                            uint uiValue = (uint)(myNode.Connection.uiLengthOfConnection + 2);
                            par.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH].Value = uiValue.ToString();
                        }
                    }

                    // The checkbox state is stored as "True" or "False".
                    if(con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MODULEDIAGNOSIS))
                    {
                        con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS).Value = _ckbEnableModuleDiagnosis.Checked.ToString();
                    }
                    // Released only on the path where a connector was found, matching where it was
                    // set.
                    _bReloadActive = false;
                }
            }
        }

        /// <summary>
        /// Gets or creates the BOOL default configuration parameter in "General Parameters" and
        /// stores bValue as "True" or "False". It is static so that it can be used without a page
        /// instance. Nothing is written when the set is not an IParameterSet2 or no section is
        /// obtained.
        /// </summary>
        static internal void CreateConnectionDefaultParameter(IConnector con, bool bValue)
        {
            // S-0-1033.X.17
            IParameter par = null;
            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT))
            {
                par = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT);
            }
            else
            {
                IParameterSet2 cfg = null;
                IStringTable table = null;
                try
                {
                    cfg = (IParameterSet2)(con.HostParameterSet);
                    table = cfg.StringTable;
                }
                catch { }
                if (cfg != null)
                {
                    IStringRef name = table.CreateStringRef("", "", "ConfigurationWithDefault");
                    IStringRef desc = table.CreateStringRef("", "", "");

                    IParameterSection2 sec = SectionHelper.GetOrCreateSection(cfg, null, "General Parameters");
                    if (sec != null)
                        par = (IParameter)cfg.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT, name, desc, AccessRight.ReadWrite, AccessRight.ReadWrite,
                            ChannelType.Standard, "std:BOOL", sec);
                }

            }

            if (par != null)
            {
                par.Value = bValue.ToString();
            }
        }      
        /// <summary>
        /// Gets or creates the INT configuration parameter and stores iValue as text. A combo with
        /// no selection passes -1.
        /// </summary>
        static internal void CreateConnectionConfigParameter(IConnector con, int iValue)
        {
            // S-0-1033.X.18
            IParameter par = null;
            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIG))
            {
                par = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG);
            }
            else
            {
                IParameterSet2 cfg = null;
                IStringTable table = null;
                try
                {
                    cfg = (IParameterSet2)(con.HostParameterSet);
                    table = cfg.StringTable;
                }
                catch { }
                if (cfg != null)
                {
                    IStringRef name = table.CreateStringRef("", "", "ConfigurationWithValue");
                    IStringRef desc = table.CreateStringRef("", "", "");

                    IParameterSection2 sec = SectionHelper.GetOrCreateSection(cfg, null, "General Parameters");
                    if (sec != null)
                        par = (IParameter)cfg.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG, name, desc, AccessRight.ReadWrite, AccessRight.ReadWrite,
                            ChannelType.Standard, "std:INT", sec);
                }

            }
            if (par != null)
            {
                par.Value = iValue.ToString();
            }
        }

        /// <summary>
        /// Gets or creates the USINT connection check parameter and stores byValue as decimal text.
        /// The name and section match the parameter that Save creates for the first combo.
        /// </summary>
        static internal void CreateConnectionCheckParameter(IConnector con, byte byValue)
        {
            IParameter par = null;
            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
            {
                par = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
            }
            else
            {
                IParameterSet2 cfg = null;
                IStringTable table = null;
                try
                {
                    cfg = (IParameterSet2)(con.HostParameterSet);
                    table = cfg.StringTable;
                }
                catch { }
                if (cfg != null)
                {
                    IStringRef name = table.CreateStringRef("", "", "Connection check mode");
                    IStringRef desc = table.CreateStringRef("", "", "");

                    IParameterSection2 sec = SectionHelper.GetOrCreateSection(cfg, null, "General Parameters");
                    if (sec != null)
                        par = (IParameter)cfg.AddParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK, name, desc, AccessRight.ReadWrite, AccessRight.ReadWrite,
                            ChannelType.Standard, "std:USINT", sec);
                }

            }

            if (par != null)
            {
                par.Value = byValue.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Common change handler for the controls. It marks the page dirty when a writable
        /// connector exists. Otherwise it reloads, which puts the stored values back into the
        /// controls, so the edit is discarded.
        /// </summary>
        void SetProjectChange(object sender, EventArgs e)
        {
            // Changes made by Reload or Save themselves are ignored.
            if (!_bReloadActive)
            {
                if (ConnectorEditorFrame.GetConnector(ConnectorId, true) != null)
                    _bChanged = true;
                else
                    Reload();
            }
        }


        /// <summary>
        /// On every paint, the master's com version and cycle time are read again. The enabled
        /// state of the address spinners and the result time label can therefore follow master
        /// changes without a reload. Any exception is swallowed.
        /// </summary>
        private void SercosSlavePage_Paint(object sender, PaintEventArgs e)
        {
            IConnector con = ConnectorEditorFrame.GetConnector(_ConnectorId, false);
            if (con != null)
            {
                try
                {
                    Guid parentGuid = con.GetDeviceObject().MetaObject.ParentObjectGuid;

                    // A slave without a parent object skips the master lookup.
                    if (parentGuid != Guid.Empty)
                    {
                        IMetaObject metaSlave = APEnvironment.ObjectMgr.GetObjectToRead(con.GetDeviceObject().MetaObject.ProjectHandle, parentGuid);
                        if (metaSlave != null && metaSlave.Object is IDeviceObject)
                        {
                            foreach (IConnector subCon in ((IDeviceObject)metaSlave.Object).Connectors)
                            {
                                if (subCon.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
                                {
                                    string stValue = subCon.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION).Value;

                                    try
                                    {
                                        UInt64 ulComVersion;

                                        // Unlike Reload, an unparsable com version leaves the
                                        // enabled states unchanged.
                                        if (UInt64.TryParse(stValue, out ulComVersion))
                                        {
                                            if (ulComVersion == 0) //CoE interface
                                            {
                                                _numSercosAddress.Enabled = true;
                                                _numTopAddress.Enabled = false;
                                            }
                                            else
                                            {
                                                _numSercosAddress.Enabled = true;
                                                _numTopAddress.Enabled = true;
                                            }
                                        }

                                    }
                                    catch
                                    {
                                    }
                                }

                                if (subCon.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCYCLETIME))
                                {
                                    string stValue = subCon.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCYCLETIME).Value;

                                    if (!string.IsNullOrEmpty(stValue))
                                    {
                                        // An unparsable cycle time sets the field to 0, and
                                        // CalcResultCycleTime then leaves the label as it was.
                                        UInt32.TryParse(stValue, out _uiMasterCycleTime);
                                        CalcResultCycleTime();
                                    }
                                }
                            }

                        }
                    }
                }
                catch { }
            }
         }

        /// <summary>
        /// Routes device label check changes through the common change handler.
        /// </summary>
        private void _ckbDeviceID_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// Routes vendor label check changes through the common change handler.
        /// </summary>
        private void _ckbVendor_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// A primary mode choice bypasses _bChanged and Save. The selected mode is written into the
        /// Bin 32 entry of the cached phase 2 list, and the list is saved to the connector at once.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!_bReloadActive)
            {
                if (_comboPrimaryMode.SelectedItem != null && _comboPrimaryMode.SelectedItem is PrimaryModeObjects)
                {
                    PrimaryModeObjects mode = _comboPrimaryMode.SelectedItem as PrimaryModeObjects;

                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);

                    if (con != null)
                    {
                        // The list exists only if Reload handled a drive slave, so without it
                        // nothing is saved.
                        if (_arrayPhase2 != null)
                        {
                            Sercos3ConfigHelper helper = new Sercos3ConfigHelper(con);

                            foreach (IDNITEM item in _arrayPhase2)
                            {
                                if (item.EIDN.Bin == 32)// S-0-0032
                                {
                                    item.stValue = mode.Mode.ToString();
                                    break;
                                }
                            }

                            helper.SaveParametersPhase2(con, _arrayPhase2);

                        }
                    }
                }
            }
        }

        #region IEditorPageAppearance3 Members

        /// <summary>
        /// Fixed identifier that the host uses to recognize this page.
        /// </summary>
        public string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIISLAVEPAGE; }
        }

        #endregion

        #region IEditorPageAppearance2 Members

        /// <summary>
        /// A new list is returned on each call. It contains only the SMP tree, which IsOnline
        /// handles itself.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>(new Control[] { _parametersTree }); }
        }

        /// <summary>
        /// Online mode makes the SMP tree read-only. Repeating the same value does nothing.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                if (_bIsOnline != value)
                {
                    _parametersTree.ReadOnly = value;
                    _bIsOnline = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// The page reports no online mode of its own.
        /// </summary>
        public bool HasOnlineMode
        {
            get { return false; }
        }


        /// <summary>
        /// The result label is updated before the change is recorded, and SetProjectChange ignores
        /// changes made during a reload.
        /// </summary>
        private void _numCycleFactor_ValueChanged(object sender, EventArgs e)
        {
            CalcResultCycleTime();
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// Multiplies the master cycle time by the factor. For example, 250000 and a factor of 4
        /// show "= 1000000 ns".
        /// </summary>
        private void CalcResultCycleTime()
        {
            if (_uiMasterCycleTime != 0)
                _lblResultTime.Text = "= " + ((decimal)_uiMasterCycleTime * _numCycleFactor.Value).ToString() + " ns";
 
        }

        /// <summary>
        /// Checking the default resets the configuration combo and the second connection combo to
        /// their first items. The enable states are refreshed on every call, including during
        /// reload and after an oversampling prompt answered Yes.
        /// </summary>
        private void _ckbDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive && !CheckForOversampling())
            {
                if (_ckbDefault.Checked)
                {
                    _cbConfiguration.SelectedIndex = 0;
                    _cbxConnectionSetting1.SelectedIndex = 0;
                }
                SetProjectChange(sender, e);
            }
            if(_bHasVarCfg)
                _cbConfiguration.Enabled = !_ckbDefault.Checked;
            if(_cbxConnectionSetting1.Items.Count>1)
                _cbxConnectionSetting1.Enabled = !_ckbDefault.Checked;
        }

        /// <summary>
        /// A change is kept only when no oversampling prompt led to a reload.
        /// </summary>
        private void _cbConfiguration_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive && !CheckForOversampling())
            {
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Accepted edits in the SMP tree mark the page dirty, and Save then writes the node
        /// lengths back.
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (!_bReloadActive)
            {
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Paint is where the deferred SMP reload from _ehParameterChanged happens. The flag is
        /// cleared first, so the paint caused by the reload does not reload again.
        /// </summary>
        private void _parametersTree_Paint(object sender, PaintEventArgs e)
        {
            //Reload with changed parameters from master
            if (_bSMPChanged == true)
            {
                _bSMPChanged = false;
                Reload();
            }
        }


        /// <summary>
        /// Shared by both connection combos, through the oversampling check.
        /// </summary>
        private void _cbxConnectionSetting_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive && !CheckForOversampling())
            {
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// When the connector is an IIoProvider with oversampling found in its tree, it checks four
        /// settings: the default must be unchecked, the configuration index must be 1, and both
        /// connection combos must be at index 2. If any differs, the user is asked. Yes reloads the
        /// stored values and returns true, so the caller skips SetProjectChange. No disables
        /// oversampling and returns false, so the change is kept.
        /// </summary>
        bool CheckForOversampling()
        {
            IIoProvider v = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IIoProvider;
            if (v != null && SercosOversamplingHelper.RecursiveCheckForOVS(v))
            {
                // A connection combo that was never filled has SelectedIndex -1, which also counts
                // as a mismatch here.
                if (_ckbDefault.Checked || _cbConfiguration.SelectedIndex != 1 || _cbxConnectionSetting.SelectedIndex != 2 ||
                    _cbxConnectionSetting1.SelectedIndex != 2)
                {
                    if (APEnvironment.MessageService.Prompt(strings.PromptOversamplingSlave,
                        PromptChoice.YesNo, PromptResult.Yes, "PromptOversamplingSlave") == PromptResult.Yes)
                    {
                        Reload(); 
                        return true;
                    }
                    else
                        SercosOversamplingHelper.DisableOVS(v);
                }
            }
            return false;
        }

        /// <summary>
        /// Module diagnosis changes mark the page dirty unless a reload is running.
        /// </summary>
        private void _ckbEnableModuleDiagnosis_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                SetProjectChange(sender, e);
            }
        }

        #region designer code

        /// <summary>
        /// Releases the designer components along with the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies the localized resources and wires the events. The address
        /// spinners and the optional checkbox report to SetProjectChange directly. Both connection
        /// combos share one handler, and the page and tree Paint events drive the master refresh
        /// and the deferred SMP reload.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosSlavePage));
            this.groupBox1 = new GroupBox();
            this._numLogicalAddress = new NumericUpDown();
            this._numTopAddress = new NumericUpDown();
            this._numSercosAddress = new NumericUpDown();
            this.pictureBox1 = new PictureBox();
            this._tbTopAddress = new TextBox();
            this._tbFSPType = new TextBox();
            this.label8 = new Label();
            this._tbDeviceName = new TextBox();
            this.label6 = new Label();
            this._tbDeviceID = new TextBox();
            this.label7 = new Label();
            this._tbVendorName = new TextBox();
            this.label5 = new Label();
            this._tbVendorCode = new TextBox();
            this.label4 = new Label();
            this.label1 = new Label();
            this._lblTopologicalAddress = new Label();
            this._lblLogicalAddress = new Label();
            this._ckbSlaveOptional = new CheckBox();
            this._ckbVendorID = new CheckBox();
            this.groupBox2 = new GroupBox();
            this._ckbDeviceID = new CheckBox();
            this._grpDrive = new GroupBox();
            this.label2 = new Label();
            this._comboPrimaryMode = new ComboBox();
            this.toolTip1 = new ToolTip(this.components);
            this._grpSettings = new GroupBox();
            this._cbxConnectionSetting = new ComboBox();
            this.label10 = new Label();
            this._lblResultTime = new Label();
            this._numCycleFactor = new NumericUpDown();
            this._lblCyleFactor = new Label();
            this.panel1 = new Panel();
            this._panelModuleDiagnosis = new Panel();
            this._grpModuleDiagnosis = new GroupBox();
            this._ckbEnableModuleDiagnosis = new CheckBox();
            this._panelSMP = new Panel();
            this._parametersTree = new TreeTableView();
            this._panelParameter = new Panel();
            this._grpParameter = new GroupBox();
            this._cbxConnectionSetting1 = new ComboBox();
            this.label3 = new Label();
            this._ckbDefault = new CheckBox();
            this._cbConfiguration = new ComboBox();
            this.label9 = new Label();
            this._panelSettings = new Panel();
            this._panelDrive = new Panel();
            this._panelLabels = new Panel();
            this._panelIdentification = new Panel();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numLogicalAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTopAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSercosAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox2.SuspendLayout();
            this._grpDrive.SuspendLayout();
            this._grpSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleFactor)).BeginInit();
            this.panel1.SuspendLayout();
            this._panelModuleDiagnosis.SuspendLayout();
            this._grpModuleDiagnosis.SuspendLayout();
            this._panelSMP.SuspendLayout();
            this._panelParameter.SuspendLayout();
            this._grpParameter.SuspendLayout();
            this._panelSettings.SuspendLayout();
            this._panelDrive.SuspendLayout();
            this._panelLabels.SuspendLayout();
            this._panelIdentification.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._numLogicalAddress);
            this.groupBox1.Controls.Add(this._numTopAddress);
            this.groupBox1.Controls.Add(this._numSercosAddress);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this._tbTopAddress);
            this.groupBox1.Controls.Add(this._tbFSPType);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this._tbDeviceName);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this._tbDeviceID);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this._tbVendorName);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this._tbVendorCode);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._lblTopologicalAddress);
            this.groupBox1.Controls.Add(this._lblLogicalAddress);
            this.groupBox1.Controls.Add(this._ckbSlaveOptional);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _numLogicalAddress
            // 
            resources.ApplyResources(this._numLogicalAddress, "_numLogicalAddress");
            this._numLogicalAddress.Name = "_numLogicalAddress";
            this.toolTip1.SetToolTip(this._numLogicalAddress, resources.GetString("_numLogicalAddress.ToolTip"));
            this._numLogicalAddress.ValueChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // _numTopAddress
            // 
            resources.ApplyResources(this._numTopAddress, "_numTopAddress");
            this._numTopAddress.Name = "_numTopAddress";
            this._numTopAddress.ValueChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // _numSercosAddress
            // 
            resources.ApplyResources(this._numSercosAddress, "_numSercosAddress");
            this._numSercosAddress.Name = "_numSercosAddress";
            this.toolTip1.SetToolTip(this._numSercosAddress, resources.GetString("_numSercosAddress.ToolTip"));
            this._numSercosAddress.ValueChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _tbTopAddress
            // 
            resources.ApplyResources(this._tbTopAddress, "_tbTopAddress");
            this._tbTopAddress.Name = "_tbTopAddress";
            this._tbTopAddress.ReadOnly = true;
            // 
            // _tbFSPType
            // 
            resources.ApplyResources(this._tbFSPType, "_tbFSPType");
            this._tbFSPType.Name = "_tbFSPType";
            this._tbFSPType.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbFSPType, resources.GetString("_tbFSPType.ToolTip"));
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _tbDeviceName
            // 
            resources.ApplyResources(this._tbDeviceName, "_tbDeviceName");
            this._tbDeviceName.Name = "_tbDeviceName";
            this._tbDeviceName.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbDeviceName, resources.GetString("_tbDeviceName.ToolTip"));
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _tbDeviceID
            // 
            resources.ApplyResources(this._tbDeviceID, "_tbDeviceID");
            this._tbDeviceID.Name = "_tbDeviceID";
            this._tbDeviceID.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbDeviceID, resources.GetString("_tbDeviceID.ToolTip"));
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _tbVendorName
            // 
            resources.ApplyResources(this._tbVendorName, "_tbVendorName");
            this._tbVendorName.Name = "_tbVendorName";
            this._tbVendorName.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbVendorName, resources.GetString("_tbVendorName.ToolTip"));
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _tbVendorCode
            // 
            resources.ApplyResources(this._tbVendorCode, "_tbVendorCode");
            this._tbVendorCode.Name = "_tbVendorCode";
            this._tbVendorCode.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbVendorCode, resources.GetString("_tbVendorCode.ToolTip"));
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lblTopologicalAddress
            // 
            resources.ApplyResources(this._lblTopologicalAddress, "_lblTopologicalAddress");
            this._lblTopologicalAddress.Name = "_lblTopologicalAddress";
            // 
            // _lblLogicalAddress
            // 
            resources.ApplyResources(this._lblLogicalAddress, "_lblLogicalAddress");
            this._lblLogicalAddress.Name = "_lblLogicalAddress";
            // 
            // _ckbSlaveOptional
            // 
            resources.ApplyResources(this._ckbSlaveOptional, "_ckbSlaveOptional");
            this._ckbSlaveOptional.Name = "_ckbSlaveOptional";
            this._ckbSlaveOptional.UseVisualStyleBackColor = true;
            this._ckbSlaveOptional.CheckedChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // _ckbVendorID
            // 
            resources.ApplyResources(this._ckbVendorID, "_ckbVendorID");
            this._ckbVendorID.Name = "_ckbVendorID";
            this._ckbVendorID.UseVisualStyleBackColor = true;
            this._ckbVendorID.CheckedChanged += new System.EventHandler(this._ckbVendor_CheckedChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this._ckbDeviceID);
            this.groupBox2.Controls.Add(this._ckbVendorID);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _ckbDeviceID
            // 
            resources.ApplyResources(this._ckbDeviceID, "_ckbDeviceID");
            this._ckbDeviceID.Name = "_ckbDeviceID";
            this._ckbDeviceID.UseVisualStyleBackColor = true;
            this._ckbDeviceID.CheckedChanged += new System.EventHandler(this._ckbDeviceID_CheckedChanged);
            // 
            // _grpDrive
            // 
            resources.ApplyResources(this._grpDrive, "_grpDrive");
            this._grpDrive.Controls.Add(this.label2);
            this._grpDrive.Controls.Add(this._comboPrimaryMode);
            this._grpDrive.Name = "_grpDrive";
            this._grpDrive.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _comboPrimaryMode
            // 
            this._comboPrimaryMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboPrimaryMode.FormattingEnabled = true;
            resources.ApplyResources(this._comboPrimaryMode, "_comboPrimaryMode");
            this._comboPrimaryMode.Name = "_comboPrimaryMode";
            this._comboPrimaryMode.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // _grpSettings
            // 
            resources.ApplyResources(this._grpSettings, "_grpSettings");
            this._grpSettings.Controls.Add(this._cbxConnectionSetting);
            this._grpSettings.Controls.Add(this.label10);
            this._grpSettings.Controls.Add(this._lblResultTime);
            this._grpSettings.Controls.Add(this._numCycleFactor);
            this._grpSettings.Controls.Add(this._lblCyleFactor);
            this._grpSettings.Name = "_grpSettings";
            this._grpSettings.TabStop = false;
            // 
            // _cbxConnectionSetting
            // 
            this._cbxConnectionSetting.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbxConnectionSetting.FormattingEnabled = true;
            resources.ApplyResources(this._cbxConnectionSetting, "_cbxConnectionSetting");
            this._cbxConnectionSetting.Name = "_cbxConnectionSetting";
            this._cbxConnectionSetting.SelectedIndexChanged += new System.EventHandler(this._cbxConnectionSetting_SelectedIndexChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _lblResultTime
            // 
            resources.ApplyResources(this._lblResultTime, "_lblResultTime");
            this._lblResultTime.Name = "_lblResultTime";
            // 
            // _numCycleFactor
            // 
            resources.ApplyResources(this._numCycleFactor, "_numCycleFactor");
            this._numCycleFactor.Name = "_numCycleFactor";
            this._numCycleFactor.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCycleFactor.ValueChanged += new System.EventHandler(this._numCycleFactor_ValueChanged);
            // 
            // _lblCyleFactor
            // 
            resources.ApplyResources(this._lblCyleFactor, "_lblCyleFactor");
            this._lblCyleFactor.Name = "_lblCyleFactor";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._panelModuleDiagnosis);
            this.panel1.Controls.Add(this._panelSMP);
            this.panel1.Controls.Add(this._panelParameter);
            this.panel1.Controls.Add(this._panelSettings);
            this.panel1.Controls.Add(this._panelDrive);
            this.panel1.Controls.Add(this._panelLabels);
            this.panel1.Controls.Add(this._panelIdentification);
            this.panel1.Name = "panel1";
            // 
            // _panelModuleDiagnosis
            // 
            this._panelModuleDiagnosis.Controls.Add(this._grpModuleDiagnosis);
            resources.ApplyResources(this._panelModuleDiagnosis, "_panelModuleDiagnosis");
            this._panelModuleDiagnosis.Name = "_panelModuleDiagnosis";
            // 
            // _grpModuleDiagnosis
            // 
            resources.ApplyResources(this._grpModuleDiagnosis, "_grpModuleDiagnosis");
            this._grpModuleDiagnosis.Controls.Add(this._ckbEnableModuleDiagnosis);
            this._grpModuleDiagnosis.Name = "_grpModuleDiagnosis";
            this._grpModuleDiagnosis.TabStop = false;
            // 
            // _ckbEnableModuleDiagnosis
            // 
            resources.ApplyResources(this._ckbEnableModuleDiagnosis, "_ckbEnableModuleDiagnosis");
            this._ckbEnableModuleDiagnosis.Name = "_ckbEnableModuleDiagnosis";
            this._ckbEnableModuleDiagnosis.UseVisualStyleBackColor = true;
            this._ckbEnableModuleDiagnosis.CheckedChanged += new System.EventHandler(this._ckbEnableModuleDiagnosis_CheckedChanged);
            // 
            // _panelSMP
            // 
            this._panelSMP.Controls.Add(this._parametersTree);
            resources.ApplyResources(this._panelSMP, "_panelSMP");
            this._panelSMP.Name = "_panelSMP";
            // 
            // _parametersTree
            // 
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            ((Control)this._parametersTree).BackColor = SystemColors.Window;
            this._parametersTree.BorderStyle = BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            ((Control)this._parametersTree).Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            ((Control)this._parametersTree).Paint += new PaintEventHandler(this._parametersTree_Paint);
            // 
            // _panelParameter
            // 
            this._panelParameter.Controls.Add(this._grpParameter);
            resources.ApplyResources(this._panelParameter, "_panelParameter");
            this._panelParameter.Name = "_panelParameter";
            // 
            // _grpParameter
            // 
            resources.ApplyResources(this._grpParameter, "_grpParameter");
            this._grpParameter.Controls.Add(this._cbxConnectionSetting1);
            this._grpParameter.Controls.Add(this.label3);
            this._grpParameter.Controls.Add(this._ckbDefault);
            this._grpParameter.Controls.Add(this._cbConfiguration);
            this._grpParameter.Controls.Add(this.label9);
            this._grpParameter.Name = "_grpParameter";
            this._grpParameter.TabStop = false;
            // 
            // _cbxConnectionSetting1
            // 
            this._cbxConnectionSetting1.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbxConnectionSetting1.FormattingEnabled = true;
            resources.ApplyResources(this._cbxConnectionSetting1, "_cbxConnectionSetting1");
            this._cbxConnectionSetting1.Name = "_cbxConnectionSetting1";
            this._cbxConnectionSetting1.SelectedIndexChanged += new System.EventHandler(this._cbxConnectionSetting_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _ckbDefault
            // 
            resources.ApplyResources(this._ckbDefault, "_ckbDefault");
            this._ckbDefault.Checked = true;
            this._ckbDefault.CheckState = CheckState.Checked;
            this._ckbDefault.Name = "_ckbDefault";
            this._ckbDefault.UseVisualStyleBackColor = true;
            this._ckbDefault.CheckedChanged += new System.EventHandler(this._ckbDefault_CheckedChanged);
            // 
            // _cbConfiguration
            // 
            this._cbConfiguration.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbConfiguration, "_cbConfiguration");
            this._cbConfiguration.FormattingEnabled = true;
            this._cbConfiguration.Items.AddRange(new object[] {
                resources.GetString("_cbConfiguration.Items"),
                resources.GetString("_cbConfiguration.Items1")});
            this._cbConfiguration.Name = "_cbConfiguration";
            this._cbConfiguration.SelectedIndexChanged += new System.EventHandler(this._cbConfiguration_SelectedIndexChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _panelSettings
            // 
            this._panelSettings.Controls.Add(this._grpSettings);
            resources.ApplyResources(this._panelSettings, "_panelSettings");
            this._panelSettings.Name = "_panelSettings";
            // 
            // _panelDrive
            // 
            this._panelDrive.Controls.Add(this._grpDrive);
            resources.ApplyResources(this._panelDrive, "_panelDrive");
            this._panelDrive.Name = "_panelDrive";
            // 
            // _panelLabels
            // 
            this._panelLabels.Controls.Add(this.groupBox2);
            resources.ApplyResources(this._panelLabels, "_panelLabels");
            this._panelLabels.Name = "_panelLabels";
            // 
            // _panelIdentification
            // 
            this._panelIdentification.Controls.Add(this.groupBox1);
            resources.ApplyResources(this._panelIdentification, "_panelIdentification");
            this._panelIdentification.Name = "_panelIdentification";
            // 
            // SercosSlavePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "SercosSlavePage";
            this.Paint += new PaintEventHandler(this.SercosSlavePage_Paint);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numLogicalAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTopAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSercosAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this._grpDrive.ResumeLayout(false);
            this._grpDrive.PerformLayout();
            this._grpSettings.ResumeLayout(false);
            this._grpSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleFactor)).EndInit();
            this.panel1.ResumeLayout(false);
            this._panelModuleDiagnosis.ResumeLayout(false);
            this._grpModuleDiagnosis.ResumeLayout(false);
            this._grpModuleDiagnosis.PerformLayout();
            this._panelSMP.ResumeLayout(false);
            this._panelParameter.ResumeLayout(false);
            this._grpParameter.ResumeLayout(false);
            this._grpParameter.PerformLayout();
            this._panelSettings.ResumeLayout(false);
            this._panelDrive.ResumeLayout(false);
            this._panelLabels.ResumeLayout(false);
            this._panelIdentification.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

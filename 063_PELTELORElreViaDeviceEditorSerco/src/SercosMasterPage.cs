/*
 * Shows and edits the Sercos III master parameters in the host parameter set of one connector,
 * which is fetched from the parent editor frame by connector id. Reload sets the ranges of the
 * numeric controls, copies each parameter that is present into its control, and enables, disables
 * or hides the control from the parameter's access right and value. Every control edit goes
 * through SetProjectChange, which sets _bChanged, and Save writes the enabled controls back only
 * when that flag is set. _bReloadActive is shared by Reload, Save and the handlers, so that
 * control events fired by loading and parameter events fired by saving do not start another reload
 * or mark a change. ConnectorEditorFrame and ConnectorId must be set before Reload, Save or any
 * control edit, because each of them asks the frame for the connector.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Controls.Controls;
using System.ComponentModel;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Editor page for the Sercos III master settings.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_master_general.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_master.htm")]
    public class SercosMasterPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        #region = members =
        /// <summary>
        /// Frame that supplies the connector and raises ParameterChanged; it is assigned through
        /// the ConnectorEditorFrame property.
        /// </summary>
        private IConnectorEditorFrame	_ParentFrame;
        private int						_ConnectorId;
        /// <summary>
        /// True while Reload or Save is running; the change handlers and the ParameterChanged
        /// handler return early while it is set.
        /// </summary>
        private bool					_bReloadActive = false;
        /// <summary>
        /// Set by SetProjectChange after a user edit when a connector exists; Save writes nothing
        /// while it is false.
        /// </summary>
        private bool                    _bChanged = false;
        /// <summary>
        /// Stops _numCycleTime_ValueChanged from processing the ValueChanged event that its own
        /// assignment to _numCycleTime.Value raises.
        /// </summary>
        private bool                    _bIsInRecursion = false;
        private System.Windows.Forms.CheckBox _ckbHotplugging;
        private System.Windows.Forms.NumericUpDown _numCycleTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown _numNRTchanneltime;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown _numIPMaxTransmission;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox1;
        private MyComboBox _cbTimingMethod;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;        
        private MyComboBox _cbComVersion;
        private PictureBox pictureBox1;
        private IPAddressControl _subnetMaskControl;
        private IPAddressControl _ipAddressControl;
        private GroupBox _grpIPChannel;
        private Label label10;
        private Label label9;
        /// <summary>
        /// Last cycle time recorded by the ValueChanged handler; the next value is compared with it
        /// to tell a step down from a step up. It starts at 0.
        /// </summary>
        private decimal                 _numCycleTimOldValue;
        private System.Windows.Forms.CheckBox _ckbAutoRestart;
        private System.ComponentModel.IContainer components;
        #endregion


        #region = ctors and dtors =
        /// <summary>
        /// Constructor
        /// </summary>
        public SercosMasterPage()
        {
            // Builds the controls and wires their change events to SetProjectChange or the field
            // handlers; Reload later replaces the numeric ranges set here.
            InitializeComponent();
        }
        #endregion

        #region = IConnectorEditor =
        /// <summary>
        /// Connects the Editor to the parent frame
        /// if set to null, the editor is disconnected from the frame
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            // A non-null frame is stored and its ParameterChanged event is subscribed. Null only
            // unsubscribes from the stored frame and keeps the reference, so the getter still
            // returns it.
            set	
            {
                if (value != null)
                {
                    _ParentFrame = value;
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
                else
                {
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                    }
                }
            }

            get	{ return _ParentFrame; }
        }

        /// <summary>
        /// Gets and sets the Connector Id
        /// </summary>
        public int ConnectorId
        {
            get	{ return (_ConnectorId); }
            set	{ _ConnectorId = value; }
        }
        #endregion

        #region = IEditorPage =
        #region members
        /// <summary>
        /// Gets the UserControl
        /// </summary>
        public Control	Control
        {
            // The page itself is the control the frame hosts.
            get	{ return this; }
        }

        /// <summary>
        /// Gets the icon of the page
        /// </summary>
        public Icon Icon
        {
            // The page supplies no icon.
            get { return null; }
	    }

	    /// <summary>
	    /// Gets the Name of the page
	    /// </summary>
	    public String PageName
	    {
            // Display name taken from the localized strings resource.
            get { return strings.Sercos3MasterPageName; }
	    }
        #endregion

        #region eventhandler
        /// <summary>
        /// Brings the controls up to date when the frame reports a parameter change. Reload and
        /// Save both set _bReloadActive, so changes raised during their own work are ignored.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Update from IEC side!
            if (!_bReloadActive)
                Reload();
        }
        #endregion

        #region functions
        /// <summary>
        /// Ranges are set before any value is assigned because NumericUpDown.Value throws when a
        /// value falls outside Minimum..Maximum. Assigning values here raises the controls' change
        /// events, and those handlers return early because _bReloadActive is set.
        /// </summary>
        public void Reload()
        {
            _bReloadActive = true;

            // Cycle time range is 31250..65000000 ns. The 250000 increment holds until the user's
            // first change, when the ValueChanged handler sets its own increment.
            _numCycleTime.Maximum = 65000000;
            _numCycleTime.Minimum = 31250;
            _numCycleTime.Increment = 250000;

            _numNRTchanneltime.Maximum = 65000000;
            _numNRTchanneltime.Minimum = 0;
            _numNRTchanneltime.Increment = 250000;

            _numIPMaxTransmission.Maximum = 1500;
            _numIPMaxTransmission.Minimum = 46;
            _numIPMaxTransmission.Increment = 100;

            UInt64 uiValue;
            _3S.ElreVia.DeviceObject.IParameter param = null;
            string strValue;
            _3S.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(_ConnectorId, false);

            //MasterCycleTime
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERCYCLETIME))
            {
                // Unlike the other numeric parameters, the cycle time is neither clamped nor
                // checked for its access right.
                strValue = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERCYCLETIME).Value;

                // A parse failure, an overflow or a value outside the control's range throws, and
                // the empty catch keeps the control's previous value.
                try
                {
                    uiValue = System.UInt64.Parse(strValue);
                    _numCycleTime.Value = (decimal)uiValue;
                }
                catch
                {
                }
            }

            //MasterNRTChannelTimeWidth
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH))
            {
                param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH);
                // This pattern repeats for each parameter below: the control is enabled only for a
                // ReadWrite parameter with a non-empty value. Save skips disabled controls, so
                // those parameters are left as they are. If the parameter is absent, the control's
                // Enabled state stays unchanged.
                if (param.GetAccessRight(false) == _3S.ElreVia.DeviceObject.AccessRight.ReadWrite &&
                    !String.IsNullOrEmpty(param.Value))
                {
                    _numNRTchanneltime.Enabled = true;
                    // If parsing fails, uiValue is 0; a value outside this control's range of
                    // 0..65000000 is held at its limits.
                    UInt64.TryParse(param.Value, out uiValue);
                    _numNRTchanneltime.Value = Math.Min(Math.Max((decimal)uiValue, _numNRTchanneltime.Minimum), _numNRTchanneltime.Maximum);
                }
                else
                {
                    _numNRTchanneltime.Enabled = false;
                }
            }

            //MasterIPMaxTransmission
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION))
            {
                param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION);
                if (param.GetAccessRight(false) == _3S.ElreVia.DeviceObject.AccessRight.ReadWrite &&
                    !String.IsNullOrEmpty(param.Value))
                {
                    _numIPMaxTransmission.Enabled = true;
                    // Clamped to 46..1500 in the same way: "9000" shows 1500, and "20" or
                    // unparsable text shows 46.
                    UInt64.TryParse(param.Value, out uiValue);
                    _numIPMaxTransmission.Value = Math.Min(Math.Max((decimal)uiValue, _numIPMaxTransmission.Minimum), _numIPMaxTransmission.Maximum);
                }
                else
                {
                    _numIPMaxTransmission.Enabled = false;
                }
            }

            //MasterHotplugging
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE))
            {
                param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE);
                if (param.GetAccessRight(false) == _3S.ElreVia.DeviceObject.AccessRight.ReadWrite &&
                    !String.IsNullOrEmpty(param.Value))
                {
                    _ckbHotplugging.Enabled = true;
                    // Any case of "true" checks the box and any other text clears it. Save writes
                    // the value back as "TRUE" or "FALSE".
                    _ckbHotplugging.Checked = String.Compare(param.Value, "true", StringComparison.OrdinalIgnoreCase) == 0;
                }
                else
                {
                    _ckbHotplugging.Enabled = false;
                }
            }

            //Timing-method
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERTIMINGMETHOD))
            {
                param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERTIMINGMETHOD);
                if (param.GetAccessRight(false) == _3S.ElreVia.DeviceObject.AccessRight.ReadWrite &&
                    !String.IsNullOrEmpty(param.Value))
                {
                    _cbTimingMethod.Enabled = true;
                    UInt64.TryParse(param.Value, out uiValue);
                    // The stored method number is 1-based and the combo index is 0-based, so "1"
                    // selects the first of the three items. A value of 0 or unparsable text gives
                    // index -1, which leaves nothing selected.
                    _cbTimingMethod.SelectedIndex = (int)uiValue - 1;
                }
                else
                {
                    _cbTimingMethod.Enabled = false;
                }
            }

            //Communicationversion
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERCOMVERSION))
            {
                param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERCOMVERSION);
                if (param.GetAccessRight(false) == _3S.ElreVia.DeviceObject.AccessRight.ReadWrite &&
                    !String.IsNullOrEmpty(param.Value))
                {
                    _cbComVersion.Enabled = true;
                    UInt64.TryParse(param.Value, out uiValue);
                    // The communication version is stored as the 0-based combo index, so "1"
                    // selects the second of the two items.
                    _cbComVersion.SelectedIndex = (int)uiValue;
                }
                else
                {
                    _cbComVersion.Enabled = false;
                }
            }

            //IP Address
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERIPADDRESS) &&
                connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERSUBNETMASK))
            {
                // The IP group is shown only when both the address and the subnet mask parameters
                // exist, and it is hidden otherwise.
                _grpIPChannel.Visible = true;
                if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERIPADDRESS))
                {
                    param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERIPADDRESS);
                    if (param.GetAccessRight(false) == _3S.ElreVia.DeviceObject.AccessRight.ReadWrite &&
                        !String.IsNullOrEmpty(param.Value))
                    {
                        _ipAddressControl.Enabled = true;
                    }
                    else
                    {
                        _ipAddressControl.Enabled = false;
                    }

                    //Address
                    byte[] arrAddress = SercosPropritaryParameterSet.ConvertStringToArray(param.Value, 4);
                    if (arrAddress != null && arrAddress.Length == 4)
                    {
                        _ipAddressControl.SetAddressBytes(arrAddress);
                    }
                    else
                    {
                        arrAddress = new byte[4];
                        _ipAddressControl.SetAddressBytes(arrAddress);
                    }
                } 

                //Subnetmask
                if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERSUBNETMASK))
                {
                    param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERSUBNETMASK);
                    if (param.GetAccessRight(false) == _3S.ElreVia.DeviceObject.AccessRight.ReadWrite &&
                        !String.IsNullOrEmpty(param.Value))
                    {
                        _subnetMaskControl.Enabled = true;
                    }
                    else
                    {
                        _subnetMaskControl.Enabled = false;
                    }

                    // The subnet mask follows the same rule: anything other than exactly 4 bytes
                    // is shown as 0.0.0.0.
                    byte[] arrSubnet = SercosPropritaryParameterSet.ConvertStringToArray(param.Value, 4);
                    if (arrSubnet != null && arrSubnet.Length == 4)
                    {
                        _subnetMaskControl.SetAddressBytes(arrSubnet);
                    }
                    else
                    {
                        arrSubnet = new byte[4];
                        _subnetMaskControl.SetAddressBytes(arrSubnet);
                    }
                }
            }
            else
            {
                _grpIPChannel.Visible = false;
            }

            //Autorestart
            if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_AUTORESTARTMASTER))
            {
                param = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_AUTORESTARTMASTER);
                AccessRight eAccessRight = param.GetAccessRight(false);
                // The check state is loaded for every access right. The switch then decides
                // whether the box is hidden, read-only or editable.
                _ckbAutoRestart.Checked = String.Compare(param.Value, "true", StringComparison.OrdinalIgnoreCase) == 0;
                switch (eAccessRight)
                {
                    case AccessRight.None:
                        _ckbAutoRestart.Visible = false;
                        break;

                    case AccessRight.Read:
                        _ckbAutoRestart.Enabled =  false;
                        break;

                    case AccessRight.Write:
                    case AccessRight.ReadWrite:
                        _ckbAutoRestart.Enabled = true;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // The box is hidden when the parameter is absent; Save also skips the write
                // because Contains fails.
                _ckbAutoRestart.Visible = false;
            }

            _bReloadActive = false;
        }

        /// <summary>
        /// Does nothing unless an edit has set _bChanged, or when the frame returns no connector.
        /// The writes run with _bReloadActive set, so a ParameterChanged raised by one write cannot
        /// reload the page and overwrite control values that are still waiting to be saved.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_bChanged)
            {
                _3S.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (connector != null)
                {
                    _bReloadActive = true;

                    //MasterCycleTime
                    if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERCYCLETIME))
                    {
                        // The cycle time is written whenever the parameter exists, since Reload
                        // never disables its control. A whole decimal such as 250000 is written as
                        // "250000".
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERCYCLETIME).Value = _numCycleTime.Value.ToString();
                    }

                    //MasterNRTChannelTimeWidth
                    if (_numNRTchanneltime.Enabled &&
                        connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH))
                    {
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH).Value = _numNRTchanneltime.Value.ToString();
                    }

                    //MasterIPMaxTransmission
                    if (_numIPMaxTransmission.Enabled &&
                        connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION))
                    {
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION).Value = _numIPMaxTransmission.Value.ToString();
                    }

                    //MasterHotplugging
                    if (_ckbHotplugging.Enabled &&
                        connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE))
                    {
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE).Value = _ckbHotplugging.Checked.ToString().ToUpperInvariant();
                    }

                    //TimingMethod
                    if (_cbTimingMethod.Enabled &&
                        connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERTIMINGMETHOD))
                    {
                        // Converts back to the 1-based method number; index 0 is written as "1".
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERTIMINGMETHOD).Value = (_cbTimingMethod.SelectedIndex + 1).ToString();
                    }

                    //ComVersion
                    if (_cbComVersion.Enabled &&
                        connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERCOMVERSION))
                    {
                        // Index -1 means no item is selected, and the parameter's default value is
                        // written instead.
                        if (_cbComVersion.SelectedIndex != -1)
                        {
                            connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERCOMVERSION).Value = _cbComVersion.SelectedIndex.ToString();
                        }
                        else
                        {
                            connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERCOMVERSION).Value = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERCOMVERSION).DefaultValue;
                        }
                    }

                    //IP Address
                    if (_ipAddressControl.Enabled &&
                       connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERIPADDRESS))
                    {
                        // The four bytes are turned back into the parameter's text form by the
                        // same helper class that parsed them in Reload.
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERIPADDRESS).Value 
                            = SercosPropritaryParameterSet.ConvertArrayToString(_ipAddressControl.GetAddressBytes());
                    }

                    //Subnetmask
                    if (_subnetMaskControl.Enabled &&
                       connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_MASTERSUBNETMASK))
                    {
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERSUBNETMASK).Value
                            = SercosPropritaryParameterSet.ConvertArrayToString(_subnetMaskControl.GetAddressBytes());
                    }

                    //AutoRestart
                    if (_ckbAutoRestart.Enabled &&
                       connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_AUTORESTARTMASTER))
                    {
                        connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_AUTORESTARTMASTER).Value =
                            _ckbAutoRestart.Checked.ToString().ToUpperInvariant();
                    }

                    _bReloadActive = false;
                }
            }
        }

        /// <summary>
        /// Shared handler for all control edits, and it ignores events raised while Reload or Save
        /// is running. When the frame returns no connector, Reload copies the parameters back into
        /// the controls instead of marking a change.
        /// </summary>
        void SetProjectChange(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                // avoid project modification if the configuration does not contain corresponding connector.
                _3S.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (connector != null)
                {
                    _bChanged = true;
                }
                else
                    Reload();  // undo last client modification if no software connector is available
            }
        }

        #endregion
        #endregion

        #region - Events -
        /// <summary>
        /// IP address field edits count as page changes.
        /// </summary>
        private void _ipAddressControl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// Subnet mask field edits count as page changes.
        /// </summary>
        private void _subnetControl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            SetProjectChange(sender, e);
        }
        #endregion

        #region IEditorPageAppearance Members

        /// <summary>
        /// Fixed identifier of this page, taken from Sercos3Constants.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return Sercos3Constants.SERCOSIIIMASTERPAGE;
            }
        }

        /// <summary>
        /// Snaps the cycle time to an allowed value after each change and passes the result to the
        /// oversampling check. Because the early return sits inside try, the finally block still
        /// runs on that path. During Reload it records the loaded value as the old value, and its
        /// SetProjectChange call returns early there.
        /// </summary>
        private void _numCycleTime_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // avoid re-entrance due to re-setting of the value
                if (_bIsInRecursion || this._bReloadActive)
                {
                    return;
                }

                _bIsInRecursion = true;
                decimal MasterCycleTimeValue = _numCycleTime.Value;
                double  numRelation = 0;

                // Value determination:     MasterCycleTime = 31250 * 2^n [ns]   n = N+
                if (MasterCycleTimeValue <= 250000)
                {
                    // Both branches compare the new value with the old one to pick the rounding.
                    // Downward: 250000 with increment 125000 gives 125000, and log2(4) = 2 keeps
                    // 125000. A typed 100000 gives a ratio of 3.2, and log2 1.68 rounds to 2,
                    // giving 125000. Upward: 62500 with increment 31250 gives 93750, and log2(3) =
                    // 1.58 is raised to 2, giving 125000.
                    if (MasterCycleTimeValue < this._numCycleTimOldValue)
                        numRelation = (double) System.Math.Round(
                                System.Math.Log((double)(MasterCycleTimeValue / 31250), 2), MidpointRounding.ToEven);
                    else
                        numRelation = (double)System.Math.Ceiling(System.Math.Log((double)(MasterCycleTimeValue / 31250), 2));

                    // Assigning the value raises ValueChanged again, and that nested call stops at
                    // the _bIsInRecursion check. The result always lies between 31250 and 250000,
                    // since the ratio here is at most 8.
                    _numCycleTime.Value = (decimal)System.Math.Pow(2, numRelation) * 31250;
                    // Half the current value makes one step down land exactly on the next lower
                    // power of two. For example, from 125000 with increment 62500 a step down
                    // gives 62500. A step up lands at 1.5 times the value, and the ceiling then
                    // raises it to double.
                    _numCycleTime.Increment = System.Math.Max(_numCycleTime.Value / 2, 31250);
                }
                // Value determination:     MasterCycleTime = k * 250 000 [ns] , k = N+
                else
                {
                    // Rounds to the nearest multiple of 250000, with ties to the even multiple.
                    // 375000 (ratio 1.5) becomes 500000, 625000 (ratio 2.5) becomes 500000, and
                    // 300000 becomes 250000.
                    MasterCycleTimeValue = (decimal)(System.Math.Round((double)(MasterCycleTimeValue / 250000), MidpointRounding.ToEven) * 250000);

                    _numCycleTime.Value = MasterCycleTimeValue;
                    _numCycleTime.Increment = 250000;
                }

                // The snapped value, at most 65000000, is converted through uint to long and
                // passed to CheckOVSSettings together with the frame's associated device object.
                SercosOversamplingHelper.CheckOVSSettings(ConnectorEditorFrame.GetAssociatedDeviceObject(false), (long)(uint)_numCycleTime.Value, true);
            }
            catch
            {
            }
            finally
            {
                // Runs on every path, including a swallowed exception, so the next comparison uses
                // the value now in the control. Calling SetProjectChange here marks the snapped
                // value as a change.
                this._numCycleTimOldValue = _numCycleTime.Value;
                SetProjectChange(sender, e);
                _bIsInRecursion = false;
            }
        }
        #endregion


        #region General
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container only on an explicit dispose; the base
            // class then disposes the child controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosMasterPage));
            this._ckbHotplugging = new System.Windows.Forms.CheckBox();
            this._numCycleTime = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._numNRTchanneltime = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this._numIPMaxTransmission = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._ckbAutoRestart = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label8 = new System.Windows.Forms.Label();
            this._cbComVersion = new PELTELOR.ElreVia.DeviceEditorSercos3.MyComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this._cbTimingMethod = new PELTELOR.ElreVia.DeviceEditorSercos3.MyComboBox();
            this._grpIPChannel = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this._subnetMaskControl = new _3S.ElreVia.Controls.Controls.IPAddressControl();
            this._ipAddressControl = new _3S.ElreVia.Controls.Controls.IPAddressControl();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNRTchanneltime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numIPMaxTransmission)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this._grpIPChannel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ckbHotplugging
            // 
            resources.ApplyResources(this._ckbHotplugging, "_ckbHotplugging");
            this._ckbHotplugging.Name = "_ckbHotplugging";
            this._ckbHotplugging.UseVisualStyleBackColor = true;
            this._ckbHotplugging.CheckStateChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // _numCycleTime
            // 
            this._numCycleTime.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            resources.ApplyResources(this._numCycleTime, "_numCycleTime");
            this._numCycleTime.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
            this._numCycleTime.Name = "_numCycleTime";
            this._numCycleTime.ValueChanged += new System.EventHandler(this._numCycleTime_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _numNRTchanneltime
            // 
            resources.ApplyResources(this._numNRTchanneltime, "_numNRTchanneltime");
            this._numNRTchanneltime.Name = "_numNRTchanneltime";
            this._numNRTchanneltime.ValueChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _numIPMaxTransmission
            // 
            resources.ApplyResources(this._numIPMaxTransmission, "_numIPMaxTransmission");
            this._numIPMaxTransmission.Name = "_numIPMaxTransmission";
            this._numIPMaxTransmission.ValueChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._ckbAutoRestart);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this._cbComVersion);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this._cbTimingMethod);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this._numIPMaxTransmission);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._numNRTchanneltime);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._numCycleTime);
            this.groupBox1.Controls.Add(this._ckbHotplugging);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _ckbAutoRestart
            // 
            resources.ApplyResources(this._ckbAutoRestart, "_ckbAutoRestart");
            this._ckbAutoRestart.Name = "_ckbAutoRestart";
            this._ckbAutoRestart.UseVisualStyleBackColor = true;
            this._ckbAutoRestart.CheckedChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _cbComVersion
            // 
            this._cbComVersion.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cbComVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbComVersion, "_cbComVersion");
            this._cbComVersion.FormattingEnabled = true;
            this._cbComVersion.Items.AddRange(new object[] {
            resources.GetString("_cbComVersion.Items"),
            resources.GetString("_cbComVersion.Items1")});
            this._cbComVersion.Name = "_cbComVersion";
            this._cbComVersion.ReadOnly = false;
            this._cbComVersion.RightAlignment = false;
            this._cbComVersion.SelectedIndexChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _cbTimingMethod
            // 
            this._cbTimingMethod.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cbTimingMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbTimingMethod, "_cbTimingMethod");
            this._cbTimingMethod.FormattingEnabled = true;
            this._cbTimingMethod.Items.AddRange(new object[] {
            resources.GetString("_cbTimingMethod.Items"),
            resources.GetString("_cbTimingMethod.Items1"),
            resources.GetString("_cbTimingMethod.Items2")});
            this._cbTimingMethod.Name = "_cbTimingMethod";
            this._cbTimingMethod.ReadOnly = true;
            this._cbTimingMethod.RightAlignment = false;
            this._cbTimingMethod.SelectedIndexChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // _grpIPChannel
            // 
            this._grpIPChannel.Controls.Add(this.label10);
            this._grpIPChannel.Controls.Add(this.label9);
            this._grpIPChannel.Controls.Add(this._subnetMaskControl);
            this._grpIPChannel.Controls.Add(this._ipAddressControl);
            resources.ApplyResources(this._grpIPChannel, "_grpIPChannel");
            this._grpIPChannel.Name = "_grpIPChannel";
            this._grpIPChannel.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _subnetMaskControl
            // 
            this._subnetMaskControl.AddressBytes = new byte[4];
            this._subnetMaskControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._subnetMaskControl, "_subnetMaskControl");
            this._subnetMaskControl.Name = "_subnetMaskControl";
            this._subnetMaskControl.ReadOnly = false;
            this._subnetMaskControl.FieldChangedEvent += new System.EventHandler<_3S.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._subnetControl_FieldChangedEvent);
            // 
            // _ipAddressControl
            // 
            this._ipAddressControl.AddressBytes = new byte[4];
            this._ipAddressControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressControl, "_ipAddressControl");
            this._ipAddressControl.Name = "_ipAddressControl";
            this._ipAddressControl.ReadOnly = false;
            this._ipAddressControl.FieldChangedEvent += new System.EventHandler<_3S.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipAddressControl_FieldChangedEvent);
            // 
            // SercosMasterPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grpIPChannel);
            this.Controls.Add(this.groupBox1);
            this.Name = "SercosMasterPage";
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNRTchanneltime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numIPMaxTransmission)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this._grpIPChannel.ResumeLayout(false);
            this._grpIPChannel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}

/*
 * Builds one monitor tile per device and updates it from parameter values. The constructor picks a
 * layout from DeviceType. A controller gets an AxisControllerMonitor status line and a name label
 * that can't be clicked. An axis gets a tab control with speed and position scope tabs, each with
 * a value panel. UpdateChildCtrlFromParameter ignores input while monitoring is inactive. It turns
 * sentinel parameters into comms and no-app statuses, then maps int values through the ParamIDs
 * tables to device status, controller error text, scope values or PLCopen states.
 * UpdateStatusActions shows DeviceStatus in the icon and controller panel, and
 * RefreshPLCOpenStatus can turn an OK icon into a PLCopen error.
 */
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.ParameterIds;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.Properties;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    public partial class BasicDeviceMonitor : BaseMonitorControl
    {
        /// <summary>
        /// One tooltip reused for the status icon; each SetToolTip call replaces its text.
        /// </summary>
        private readonly ToolTip _statusTip = new ToolTip();

        private IMonitoredPLCopenDevice _monitoredDevice;
        /// <summary>
        /// Created only for controllers and null for axes. Every use of it sits behind a Controller
        /// DeviceType check.
        /// </summary>
        private AxisControllerMonitor _axisControllerMonitor;

        /// <summary>
        /// Created only for axis devices; it holds one tab per value scope.
        /// </summary>
        private TabControl _scopesTabCtrl;

        /// <summary>
        /// Combined status from the PLCopen motion and control states. While it is DeviceError, an
        /// OK device status shows the PLCopen error icon.
        /// </summary>
        private PLCopenMonitorStatus _plcOpenMotionStatus;

        /// <summary>
        /// Empty for controllers, because their name label does not open the device. Axes add a
        /// hint to select the device.
        /// </summary>
        private string _tooltipDetailAppend;
        /// <summary>
        /// Extra pixels of height kept below the controller status line when the tile is shrunk for
        /// it.
        /// </summary>
        private const int ResizeOffset = 10;

        private const string UnknownStatusMiscTT = "Unable to determine status";
        private const string UnknownStatusNoMonTT = "Monitoring inactive";

        /// <summary>
        /// Gets the monitored value scopes
        /// </summary>
        public override List<IValueScope> ValueScopes { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicDeviceMonitor" /> class.
        /// </summary>
        /// <param name="monitoredPLCopenDevice">Monitored device </param>
        /// <param name="monitoring">Start monitoring flag</param>
        public BasicDeviceMonitor(IMonitoredPLCopenDevice monitoredPLCopenDevice, bool monitoring)
        {
            _monitoredDevice = monitoredPLCopenDevice;
            // DeviceType must be set before the layout branch below, which depends on it.
            this.DeviceId = _monitoredDevice.DeviceId;
            this.DeviceType = _monitoredDevice.DeviceType;

            ValueScopes = new List<IValueScope>();
            this.SetDPScaling(monitoredPLCopenDevice.UserValues.DecimalPlaces);

            this.InitializeComponent();

            if (this.DeviceType == MonitoredPLCopenDeviceType.Controller)
            {
                this.labelDeviceName.Text = "Controller Status";
                _tooltipDetailAppend = string.Empty;
                // Unhooks the click handler wired by InitializeComponent and resets the cursor, so
                // the controller title neither acts nor looks clickable.
                this.labelDeviceName.Click -= new System.EventHandler(this.labelDeviceName_Click);
                this.labelDeviceName.Cursor = Cursors.Default;

                _axisControllerMonitor = new AxisControllerMonitor
                {
                    Dock = DockStyle.Top
                };

                // Shrinks the tile from the height used for scope tabs to one that fits the status
                // line; the numbers are traced in ResizeForAxisController.
                ResizeForAxisController(_axisControllerMonitor.MinimumSize.Height);

                this.panelScopes.Controls.Add(_axisControllerMonitor);
            }
            else
            {
                this.labelDeviceName.Text = _monitoredDevice.DeviceName;
                _tooltipDetailAppend = "\nSelect device for more detail";
                
                _scopesTabCtrl = new TabControl
                {
                    MinimumSize = new System.Drawing.Size(204, 140),
                    Dock = DockStyle.Top
                };

                panelScopes.Controls.Add(_scopesTabCtrl);

                // Only speed and position scopes are created here, in that order, which is also
                // the tab order.
                ValueScopes.Add(new ValueScope(MonitoringHelper.SpeedScope, CreateTabPageScope(MonitoringHelper.SpeedScope, 92)));
                ValueScopes.Add(new ValueScope(MonitoringHelper.PositionScope, CreateTabPageScope(MonitoringHelper.PositionScope, 92)));

                foreach (var valueScope in ValueScopes)
                {
                    _scopesTabCtrl.TabPages.Add(valueScope.Name, valueScope.Name);
                    // Only a PercentageLoadScope gets the "% " prefix, and only speed gets "/s".
                    // With user units "mm", speed shows mm and /s, and position shows mm with no
                    // time unit.
                    string units = valueScope.Name == MonitoringHelper.PercentageLoadScope ? "% " + _monitoredDevice.UserValues.UserUnits : _monitoredDevice.UserValues.UserUnits;
                    string timeUnits = valueScope.Name == MonitoringHelper.SpeedScope ? "/s" : string.Empty;

                    valueScope.ValuePanel = new ValuePanel(0, 22, BorderStyle.FixedSingle, units, timeUnits, false)
                    {
                        Dock = DockStyle.Top,
                        ValueName = $"Current {valueScope.Name}",
                        Name = valueScope.Name
                    };

                    valueScope.ValuePanel.SetLabelColour(System.Drawing.Color.DodgerBlue);

                    // Tab pages are looked up by the scope name, which was used as both key and
                    // text when the page was added.
                    _scopesTabCtrl.TabPages[valueScope.Name].Controls.Add(valueScope.ValuePanel);
                    _scopesTabCtrl.TabPages[valueScope.Name].Controls.Add(valueScope.Scope);

                    // Mouse-up on each tab page goes to ScopeContainer_MouseUp, which is defined
                    // outside this class.
                    _scopesTabCtrl.TabPages[valueScope.Name].MouseUp += ScopeContainer_MouseUp;
                }

                // Layout is refreshed first so the size of panelScopes is current before the
                // height adjustment reads it.
                _scopesTabCtrl.Refresh();
                ResizeForScopeValueLabels();
            }

            // When monitoring, both DeviceStatus and _plcOpenMotionStatus become Unknown.
            // Otherwise only DeviceStatus is set, to MonitoringInactive.
            this.DeviceStatus = monitoring ? _plcOpenMotionStatus = PLCopenMonitorStatus.Unknown : PLCopenMonitorStatus.MonitoringInactive;
        }

        public override void UpdateChildCtrlFromParameter(int param, object value)
        {
            // While monitoring is inactive, every update is dropped, including the comms and
            // no-app sentinels.
            if (!MonitoringActive)
            {
                return;
            }

            // Both sentinels are checked before the value's type, so they apply whatever value
            // comes with them.
            if (param == MonitoringHelper.ParamNoComms)
            {
                this.DeviceStatus = PLCopenMonitorStatus.CommsError;
                return;
            }
            
            if (param == MonitoringHelper.ParamNoRunningApp)
            {
                this.DeviceStatus = PLCopenMonitorStatus.AppNotRunning;
                return;
            }

            // Only int values are used; any other value type is ignored once past the sentinels.
            if (value is int intVal)
            {
                // DeviceType decides which table the parameter is looked up in. Parameters missing
                // from that table are ignored.
                if (this.DeviceType == MonitoredPLCopenDeviceType.Controller
                    && ParamIDs.Controller.ContainsKey(param))
                {
                    MonitoredParamType monitoredParamType = ParamIDs.Controller[param];
                    switch (monitoredParamType)
                    {
                        case MonitoredParamType.DeviceState:
                            PLCopenMonitorStatus deviceStatus = MonitoringHelper.GetDeviceStatus(intVal, true);
                            this.DeviceStatus = deviceStatus;
                            break;
                        case MonitoredParamType.DeviceError:
                            // The error code is turned into text here; the status line then
                            // rewrites its own label.
                            _axisControllerMonitor.StatusDetail = MonitoringHelper.GetControllerErrorDetail(intVal);
                            break;
                    }
                }
                else if ((this.DeviceType == MonitoredPLCopenDeviceType.LocalAxis
                    || this.DeviceType == MonitoredPLCopenDeviceType.RemoteAxis)
                    && ParamIDs.BasicAxis.ContainsKey(param))
                {
                    MonitoredParamType monitoredParamType = ParamIDs.BasicAxis[param];
                    switch (monitoredParamType)
                    {
                        case MonitoredParamType.DeviceState:
                            PLCopenMonitorStatus status = MonitoringHelper.GetDeviceStatus(intVal, false);
                            this.DeviceStatus = status;
                            break;
                        case MonitoredParamType.MotionScope:
                            this.UpdateScope(param, intVal);
                            break;
                        case MonitoredParamType.PLCopenControlState:
                            // Each PLCopen state stores its value and then recomputes the combined
                            // status, using the newest copy of the other state.
                            this.PLCOpenControlState = intVal;
                            this.RefreshPLCOpenStatus();
                            break;
                        case MonitoredParamType.PLCopenState:
                            this.PLCOpenMotionState = intVal;
                            this.RefreshPLCOpenStatus();
                            break;
                    }
                }
            }  
        }

        public override void ToggleMonitoring(bool start)
        {
            if (!start)
            {
                // Only stopping forces the inactive status; starting keeps the current status
                // until updates arrive.
                this.DeviceStatus = PLCopenMonitorStatus.MonitoringInactive;
            }

            base.ToggleMonitoring(start);
        }

        public override void UpdateStatusActions()
        {
            if (this.DeviceType == MonitoredPLCopenDeviceType.Controller)
            {
                // The controller status line mirrors DeviceStatus. Its own equality check avoids
                // rewriting an unchanged label.
                _axisControllerMonitor.State = this.DeviceStatus;
            }

            SetStatusIcon(this.DeviceStatus);
        }

        public override void RefreshValues()
        {
            // Refreshes only when the grandparent is a MonitorItemsContainer; otherwise nothing
            // happens.
            var parent = this.Parent?.Parent as MonitorItemsContainer;
            parent?.RefreshParameterValues(null);
        }

        public override void CheckApplicationLimits()
        {

        }

        public override void OnMonitoredDeviceUpdated(MonitoringUpdate update, object newValue)
        {
            // A rename with a string value updates the title here; every other update goes to the
            // base class.
            if (update == MonitoringUpdate.DeviceName && newValue is string newName)
            {
                this.labelDeviceName.Text = newName;
                return;
            }

            base.OnMonitoredDeviceUpdated(update, newValue);
        }
        
        private void ResizeForAxisController(int axisReadyCtrlMinHeight)
        {
            // Example: panelScopes minimum height 118 and status line minimum height 29 give
            // resizeDiff 89. The panel minimum becomes 39, and the tile minimum goes from 147 to
            // 147 - 89 + 10 = 68, which also becomes its height.
            int resizeDiff = panelScopes.MinimumSize.Height - axisReadyCtrlMinHeight;
            panelScopes.MinimumSize = new System.Drawing.Size(panelScopes.MinimumSize.Width, axisReadyCtrlMinHeight + ResizeOffset);
            this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height - resizeDiff + ResizeOffset);
            this.Height = this.MinimumSize.Height;
        }

        private void ResizeForScopeValueLabels()
        {
            // Grows the tile by however much panelScopes grew past its minimum during layout. A
            // negative or zero difference leaves the height alone.
            int resizeDiff = panelScopes.Height - panelScopes.MinimumSize.Height;
            if (resizeDiff > 0)
            {
                this.Height += resizeDiff;
            }
        }

        private void ResizeForTabbedScopes()
        {
            int resizeDiff = panelScopes.Height - panelScopes.MinimumSize.Height;
            if (resizeDiff > 0)
            {
                this.Height += resizeDiff;
            }
        }

        private void SetStatusIcon(PLCopenMonitorStatus status)
        {
            // Stays null when a case sets its own icon and tooltip. A non-null text means the
            // error icon is applied after the switch.
            string tooltipStatus = null;
            switch (status)
            {
                case PLCopenMonitorStatus.OK:
                    // An OK device whose combined PLCopen status is DeviceError shows the error
                    // icon with PLCopen error text.
                    if (_plcOpenMotionStatus != PLCopenMonitorStatus.DeviceError)
                    {
                        pictureBoxStatusIndicator.Image = Resources.OKIndicator;
                        _statusTip.SetToolTip(pictureBoxStatusIndicator, "Status: OK");
                    }
                    else
                    {
                        tooltipStatus = "Status: PLCopen Error" + _tooltipDetailAppend;
                    }
                    break;
                case PLCopenMonitorStatus.InProgress:
                    pictureBoxStatusIndicator.Image = Resources.InProgIndicator;
                    _statusTip.SetToolTip(pictureBoxStatusIndicator, "Status: In Progress" + _tooltipDetailAppend);
                    break;
                case PLCopenMonitorStatus.DeviceError:
                    tooltipStatus = "Status: Device error" + _tooltipDetailAppend;
                    break;
                case PLCopenMonitorStatus.CommsError:
                    tooltipStatus = "Status: Comms error" + _tooltipDetailAppend;
                    break;
                case PLCopenMonitorStatus.PLCOpenError:
                    tooltipStatus = "Status: PLCopen Error" + _tooltipDetailAppend;
                    break;
                case PLCopenMonitorStatus.AppNotRunning:
                    pictureBoxStatusIndicator.Image = Resources.OfflineIndicator;
                    // This tooltip has a fixed text, without the device-selection hint.
                    _statusTip.SetToolTip(pictureBoxStatusIndicator, "Status: No Running App\nApplication on host MCi is not running");
                    break;
                default:
                    pictureBoxStatusIndicator.Image = Resources.OfflineIndicator;
                    // Covers Unknown, MonitoringInactive and any other status. The second tooltip
                    // line depends on whether monitoring is active.
                    var additional = this.MonitoringActive ? UnknownStatusMiscTT : UnknownStatusNoMonTT;
                    _statusTip.SetToolTip(pictureBoxStatusIndicator, $"Status: Unknown\n{additional}");
                    break;
            }

            if (tooltipStatus != null)
            {
                pictureBoxStatusIndicator.Image = Resources.ErrorIndicator;
                _statusTip.SetToolTip(pictureBoxStatusIndicator, tooltipStatus);
            }
        }

        private void labelDeviceName_Click(object sender, System.EventArgs e)
        {
            // Searches upward from the parent for the view. If none is found, the click does
            // nothing.
            if (MonitoringHelper.FindParentControlOfType<IPLCopenAxisMonitorView>(this.Parent) is IPLCopenAxisMonitorView view)
            {
                view.ChangeSelectedDevice(_monitoredDevice.DeviceId);
            }
        }

        private void RefreshPLCOpenStatus()
        {
            (PLCopenMonitorStatus status, string _) = MonitoringHelper.GetPLCopenStatus(this.PLCOpenMotionState, this.PLCOpenControlState, false);
            _plcOpenMotionStatus = status;
            // The icon is only overridden while the device status is OK. The stored value still
            // applies when SetStatusIcon later receives OK.
            if (this.DeviceStatus == PLCopenMonitorStatus.OK)
            {
                // DeviceError becomes PLCOpenError for the icon, and any other combined status
                // shows as OK.
                this.SetStatusIcon(_plcOpenMotionStatus == PLCopenMonitorStatus.DeviceError ? PLCopenMonitorStatus.PLCOpenError : PLCopenMonitorStatus.OK);
            }
        }
    }
}

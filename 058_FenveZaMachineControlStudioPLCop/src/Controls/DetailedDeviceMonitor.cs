/*
 * Shows live status, motion feedback scopes and an embedded motion-parameter editor for one
 * monitored axis device. Parameter updates arrive through UpdateChildCtrlFromParameter and are
 * routed by device type and parameter table into device-state text, PLCopen state text or scope
 * values. The embedded editor is created from the parent device's communication settings and
 * seeded from the motion object stored under the device; values are clamped to host application
 * limits there. Edits are collected in a pending list and written back to the project object on
 * Save or when the editor loses focus. Layout is kept in step by resize handlers that widen
 * children and grow the control's height to fit them.
 */
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.ParameterIds;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using FenveZa.MotionManager.Common;
using FenveZa.MotionManager.Common.Diagnostics;
using FenveZa.MotionManager.Common.Interfaces;
using FenveZa.MotionManager.Parameter;
using FenveZa.MotionManager.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    public class DetailedDeviceMonitor : BaseMonitorControl
    {
        /// <summary>
        /// Added to the summed child height when the control grows, so the last child keeps a small
        /// gap below it.
        /// </summary>
        private const int YPadding = 10;
        private const int YPaddingControllerInternal = 12;
        private const string labelNA = "";
        private const string labelInProgDetail = "Status is updating";
        private const string labelCommsError = "Device communication error - check network connection";

        private IMonitoredAxisDevice _monitoredDevice;
        /// <summary>
        /// PLCopen status from the last call to UpdatePLCopenMotionValues. It is kept apart from
        /// DeviceStatus and decides whether a PLCopen error ID is appended.
        /// </summary>
        private PLCopenMonitorStatus _plcOpenMotionStatus;
        /// <summary>
        /// Set while the feedback group box width is being changed inside its own resize handler,
        /// so the nested Resize event does no further work.
        /// </summary>
        private bool _gbMotionFeedbackRefresh;
        private MotionManagerControl _motionManagerControl;
        /// <summary>
        /// Pending editor values not yet written to the project, with at most one entry per
        /// parameter name.
        /// </summary>
        private List<IMotionManagerParameter> _modifiedMotionManagerParameters;
        /// <summary>
        /// Set when a change of all parameters has been recorded; while set, further change events
        /// add nothing until a save clears it.
        /// </summary>
        private bool _allMMParamsToMod;

        /// <summary>
        /// Decimal-place scaling is set before the designer layout is built, and the
        /// axis-controller type is rejected only after it. Each of the three scopes gets a spacer,
        /// a value panel and its scope control inside the feedback group box. Finally the editor is
        /// built, which can itself write defaulted or clamped values to the project.
        /// </summary>
        public DetailedDeviceMonitor(IMonitoredAxisDevice monitoredPLCopenDevice, bool monitoring)
        {
            _monitoredDevice = monitoredPLCopenDevice;
            DeviceId = monitoredPLCopenDevice.DeviceId;
            _modifiedMotionManagerParameters = new List<IMotionManagerParameter>();
            DeviceType = monitoredPLCopenDevice.DeviceType;
            ValueScopes = new List<IValueScope>();

            SetDPScaling(monitoredPLCopenDevice.UserValues.DecimalPlaces);

            InitializeComponent();

            if (monitoredPLCopenDevice.DeviceType == MonitoredPLCopenDeviceType.AxisController)
            {
                // Construction stops here, so no resize handlers, scopes or editor exist for this
                // type.
                throw new NotSupportedException("Detailed device monitor no longer supports Axis Controller");
            }

            panelDeviceInfo.Visible = false;

            // Only direct GroupBox children are hooked; group boxes nested inside panels get no
            // resize handler.
            foreach (var ctrl in this.Controls)
            {
                if (ctrl is GroupBox control)
                {
                    control.Resize += new EventHandler(GroupBox_Resized);
                }
            }

            ValueScopes.Add(new ValueScope(MonitoringHelper.PercentageLoadScope, CreateDefaultScope(MonitoringHelper.PercentageLoadScope)));
            ValueScopes.Add(new ValueScope(MonitoringHelper.PositionScope, CreateDefaultScope(MonitoringHelper.PositionScope)));
            ValueScopes.Add(new ValueScope(MonitoringHelper.SpeedScope, CreateDefaultScope(MonitoringHelper.SpeedScope)));

            foreach (var vs in ValueScopes)
            {
                // Units example: with user units "mm", the percentage load panel shows "% mm", the
                // speed panel "mm" plus the "/s" suffix, and the position panel just "mm".
                var vsName = vs.Name == MonitoringHelper.PercentageLoadScope ? "Percentage Load" : vs.Name;
                var units = vs.Name == MonitoringHelper.PercentageLoadScope ? "% " + _monitoredDevice.UserValues.UserUnits : _monitoredDevice.UserValues.UserUnits;
                var slash = vs.Name == MonitoringHelper.SpeedScope ? "/s" : string.Empty;
                vs.ValuePanel = new ValuePanel(textBoxWidth: 0, graphicalWidth: 22, BorderStyle.FixedSingle, units, slash, vs.Name == MonitoringHelper.PercentageLoadScope)
                {
                    Dock = DockStyle.Top,
                    ValueName = vsName + ":",
                    Name = vs.Name
                };

                vs.ValuePanel.SetLabelColour(Color.DodgerBlue);
                vs.ValuePanel.SetTextStyle(new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular));
                groupBoxMotionFeedback.Controls.Add(new VerticalSpacerPanel() { Dock = DockStyle.Top });
                groupBoxMotionFeedback.Controls.Add(vs.ValuePanel);
                groupBoxMotionFeedback.Controls.Add(vs.Scope);
            }

            groupBoxMotionFeedback.MouseUp += ScopeContainer_MouseUp;
            // Both the device status and the PLCopen label start as Undetermined when monitoring
            // was requested and as Not Monitoring otherwise.
            DeviceStatus = monitoring ? PLCopenMonitorStatus.Undetermined : PLCopenMonitorStatus.NotMonitoring;
            UpdateStatusLabel(monitoring ? PLCopenMonitorStatus.Undetermined : PLCopenMonitorStatus.NotMonitoring, labelPLCopenStatusValue);
            UpdateDetailHyphenVisibility(labelPLCopenStatusValue.Name);

            // When the editor cannot be built, for example because the parent device has no usable
            // address, the editor panel stays empty and no editor events are hooked.
            if (CreateMotionManager())
            {
                panelMotionManagerControl.Controls.Add(_motionManagerControl);
                _motionManagerControl.ParameterValuesChanged += _motionManagerControl_ParameterValuesChanged;
                _motionManagerControl.Leave += _motionManagerControl_Leave;
            }

            ToggleResize();
        }

        public override List<IValueScope> ValueScopes { get; }

        /// <summary>
        /// Routes one monitored parameter value to the labels or scopes. Updates are ignored while
        /// monitoring is off. The no-comms and no-running-app IDs override everything and clear the
        /// PLCopen detail. Any other parameter must carry an int and be listed in the table for the
        /// local or remote axis type; otherwise it is dropped.
        /// </summary>
        public override void UpdateChildCtrlFromParameter(int param, object value)
        {
            if (!MonitoringActive)
            {
                return;
            }

            if (param == MonitoringHelper.ParamNoComms || param == MonitoringHelper.ParamNoRunningApp)
            {
                // Only these two IDs reach this line, so anything that is not no-comms is treated
                // as no running application.
                var statParam = param == MonitoringHelper.ParamNoComms ? PLCopenMonitorStatus.Comms : PLCopenMonitorStatus.NoRunningApp;
                DeviceStatus = statParam;
                UpdatePLCopenMotionValues(new Tuple<PLCopenMonitorStatus, string>(statParam, string.Empty));
                return;
            }

            if (value is int intVal)
            {
                // Check if parameter is one with a defined monitoring function

                if ((DeviceType == MonitoredPLCopenDeviceType.LocalAxis && ParamIDs.LocalAxis.ContainsKey(param)) ||
                    (DeviceType == MonitoredPLCopenDeviceType.RemoteAxis && ParamIDs.RemoteAxis.ContainsKey(param)))
                {
                    var paramType = DeviceType == MonitoredPLCopenDeviceType.LocalAxis ? ParamIDs.LocalAxis[param] : ParamIDs.RemoteAxis[param];

                    switch (paramType)
                    {
                        case MonitoredParamType.LinkState:
                            // Do nothing; device state takes precedence
                            break;
                        case MonitoredParamType.LinkStatusBits:
                            // Do nothing; device state takes precedence
                            break;
                        case MonitoredParamType.DeviceState:
                            // The raw state is turned into a monitor status; the label texts are
                            // updated from DeviceStatus by UpdateStatusActions, not here.
                            var stateFeedback = MonitoringHelper.GetDeviceStatus(intVal, false);
                            DeviceStatus = stateFeedback;
                            break;
                        case MonitoredParamType.DeviceError:
                            // While the status is In Progress the detail text is left unchanged,
                            // so an error code does not replace the updating message.
                            if (DeviceStatus != PLCopenMonitorStatus.InProgress)
                            {
                                labelStatusDetailValue.Text = MonitoringHelper.GetDeviceErrorDetail(intVal);
                            }

                            break;
                        case MonitoredParamType.MotionDetail:
                            // Do nothing
                            break;
                        case MonitoredParamType.Trip:
                            // Do nothing
                            break;
                        case MonitoredParamType.SubTrip:
                            // Do nothing
                            break;
                        case MonitoredParamType.MotionScope:
                            UpdateScope(param, intVal);
                            break;
                        case MonitoredParamType.PLCopenControlState:
                            // Control state and motion state each trigger a full recompute from
                            // both stored values, so the order they arrive in does not matter.
                            PLCOpenControlState = intVal;
                            UpdatePLCopenMotionValues();
                            break;
                        case MonitoredParamType.PLCopenState:
                            PLCOpenMotionState = intVal;
                            UpdatePLCopenMotionValues();
                            break;
                        case MonitoredParamType.PLCopenError:
                            // Only applies when the last PLCopen status is Error. For example,
                            // with ID 5 the text becomes the error text followed by " (ID:5)".
                            if (_plcOpenMotionStatus == PLCopenMonitorStatus.Error)
                            {
                                plcOpenMotionValue.Text = plcOpenMotionValue.Text + " (ID:" + intVal.ToString() + ")";
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// On stop, both status areas show Not Monitoring before the base class switches
        /// monitoring, so later updates are already being ignored by then.
        /// </summary>
        public override void ToggleMonitoring(bool start)
        {
            if (!start)
            {
                DeviceStatus = PLCopenMonitorStatus.NotMonitoring;
                UpdatePLCopenMotionValues(new Tuple<PLCopenMonitorStatus, string>(PLCopenMonitorStatus.NotMonitoring, string.Empty));
            }

            base.ToggleMonitoring(start);
        }

        /// <summary>
        /// Ensures the action captions are in sync with the statuses
        /// </summary>
        public override void UpdateStatusActions()
        {
            // Cleared first so the detail label is reset even for statuses the switch does not
            // handle, such as Error.
            labelStatusDetailValue.Text = labelNA;
            UpdateStatusLabel(DeviceStatus, labelDeviceStatusValue);

            switch (DeviceStatus)
            {
                case PLCopenMonitorStatus.InProgress:
                    UpdateCtrlText(labelInProgDetail, labelStatusDetailValue);
                    break;
                case PLCopenMonitorStatus.OK:
                    // OK shows the same detail text the helper gives for error code zero.
                    UpdateCtrlText(MonitoringHelper.GetDeviceErrorDetail(0), labelStatusDetailValue);
                    break;
                case PLCopenMonitorStatus.Comms:
                    UpdateCtrlText(labelCommsError, labelStatusDetailValue);
                    break;
                case PLCopenMonitorStatus.NoRunningApp:
                    UpdateCtrlText(string.Empty, labelStatusDetailValue);
                    break;
                case PLCopenMonitorStatus.NotMonitoring:
                case PLCopenMonitorStatus.Undetermined:
                    UpdateCtrlText(labelNA, labelStatusDetailValue);
                    break;
            }

            // Run last so the hyphen reflects the detail text just set.
            UpdateDetailHyphenVisibility(labelDeviceStatusValue.Name);
        }

        /// <summary>
        /// Asks the containing items container to re-read this device's parameters; nothing happens
        /// when the parent is some other control.
        /// </summary>
        public override void RefreshValues()
        {
            (Parent as MonitorItemsContainer)?.RefreshParameterValues(_monitoredDevice);
        }

        /// <summary>
        /// A fingerprint update that carries a short sets the editor's decimal places; other value
        /// types are ignored. The base handling always runs afterwards.
        /// </summary>
        public override void OnMonitoredDeviceUpdated(MonitoringUpdate update, object newValue)
        {
            // ensure that MMControl number precision is correct
            if ((update == MonitoringUpdate.Fingerprint) && (_motionManagerControl != null))
            {
                if (newValue is short deviceFingerprintDecimalPlaces)
                {
                    _motionManagerControl.DecimalPlaces = deviceFingerprintDecimalPlaces;
                }
            }

            base.OnMonitoredDeviceUpdated(update, newValue);
        }

        /// <summary>
        /// Re-applies host application limits as maximums on the live editor parameters. Names are
        /// tested in order, so a name containing both "Speed" and "Accel" gets the speed limit. A
        /// limit that could not be read comes in as -1 and is written as the maximum like any other
        /// value. Nothing happens when there is no editor or no host parameter set.
        /// </summary>
        public override void CheckApplicationLimits()
        {
            var currParams = _motionManagerControl?.AllParameters;

            if (currParams is null)
            {
                return;
            }

            var hostParams = GetAxisHostParams();

            if (hostParams != null)
            {
                GetApplicationLimits(hostParams, out int maxSpeed, out int maxAccel, out int maxDecel, out int maxJerk);

                foreach (var mmParam in currParams)
                {
                    switch (mmParam.Name)
                    {
                        case var scn when scn.Contains("Speed") || scn.Contains("Velocity"):
                            if (mmParam.MaxValue != maxSpeed)
                            {
                                mmParam.MaxValue = maxSpeed;
                            }

                            break;
                        case var scn when scn.Contains("Accel"):
                            if (mmParam.MaxValue != maxAccel)
                            {
                                mmParam.MaxValue = maxAccel;
                            }

                            break;
                        case var scn when scn.Contains("Decel"):
                            if (mmParam.MaxValue != maxDecel)
                            {
                                mmParam.MaxValue = maxDecel;
                            }

                            break;
                        case var scn when scn.Contains("Jerk"):
                            if (mmParam.MaxValue != maxJerk)
                            {
                                mmParam.MaxValue = maxJerk;
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty suffix is shown after " - " only for OK and Error; the Comms text never
        /// includes it. Any status not listed falls back to Undetermined in gray.
        /// </summary>
        private void UpdateStatusLabel(PLCopenMonitorStatus status, Label label, string statAppend = "")
        {
            if (statAppend != string.Empty)
            {
                statAppend = " - " + statAppend;
            }

            switch (status)
            {
                case PLCopenMonitorStatus.OK:
                    label.Text = "OK" + statAppend;
                    label.ForeColor = Color.Green;
                    break;

                case PLCopenMonitorStatus.InProgress:
                    label.Text = "In Progress";
                    label.ForeColor = Color.Orange;
                    break;

                case PLCopenMonitorStatus.Error:
                case PLCopenMonitorStatus.Comms:
                    label.Text = status == PLCopenMonitorStatus.Comms ? "Comms Error" : "Error" + statAppend;
                    label.ForeColor = Color.Red;
                    break;

                case PLCopenMonitorStatus.NoRunningApp:
                    label.Text = "No Running Application on MCi";
                    label.ForeColor = Color.Gray;
                    break;

                case PLCopenMonitorStatus.NotMonitoring:
                    label.Text = "Not Monitoring";
                    label.ForeColor = Color.Gray;
                    break;

                default:
                    label.Text = "Undetermined";
                    label.ForeColor = Color.Gray;
                    break;
            }
        }

        /// <summary>
        /// Writes pending edits only for parameters the project object already stores a value for.
        /// </summary>
        public override void Save()
        {
            SaveMMParameters(false);
        }

        /// <summary>
        /// Item1 is the PLCopen status and Item2 the detail text shown after the hyphen.
        /// </summary>
        private void UpdatePLCopenMotionValues(Tuple<PLCopenMonitorStatus, string> plcOpenStatus)
        {
            _plcOpenMotionStatus = plcOpenStatus.Item1;
            UpdateStatusLabel(_plcOpenMotionStatus, labelPLCopenStatusValue);
            UpdateCtrlText(plcOpenStatus.Item2, plcOpenMotionValue);
            UpdateDetailHyphenVisibility(labelPLCopenStatusValue.Name);
        }

        private void UpdatePLCopenMotionValues()
        {
            // Combines the stored motion and control states into a status and detail pair through
            // the monitoring helper.
            UpdatePLCopenMotionValues(MonitoringHelper.GetPLCopenStatus(PLCOpenMotionState, PLCOpenControlState, true));
        }

        /// <summary>
        /// Returns early when the text is unchanged, so a colour set earlier is kept; any real
        /// change resets the colour to black first. With autoShade, text containing "error" in any
        /// case turns red.
        /// </summary>
        private void UpdateCtrlText(string text, Control ctrl, bool autoShade = false)
        {
            if (ctrl.Text == text)
            {
                return;
            }

            ctrl.Text = text;
            ctrl.ForeColor = Color.Black;

            if (autoShade && text.ToLower().Contains("error"))
            {
                ctrl.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Runs for every hooked group box unless the guard is set. The feedback box is first
        /// forced to its parent's width, because its height depends on the width the scopes have.
        /// Then the control's height becomes the summed child height plus YPadding, but only when
        /// that sum is above the minimum height. Example: with a 500 minimum, a sum of 620 gives
        /// 630, while a sum of 480 leaves the height as it is.
        /// </summary>
        private void GroupBox_Resized(object sender, EventArgs e)
        {
            if (sender is GroupBox gBox && !_gbMotionFeedbackRefresh)
            {
                // If the groupbox resized is the motion feedback groupbox, as its height is dependent on how much
                // available width there is, the value scopes then need to be updated so that they can be re-drawn to fit the new width

                if (gBox.Name == groupBoxMotionFeedback.Name)
                {
                    // Update the width if it is different to that of its parent, which needs to be the full width allocated to value scopes
                    if (gBox.Width != gBox.Parent.Width)
                    {
                        _gbMotionFeedbackRefresh = true; // guard to prevent recursion
                        gBox.Width = gBox.Parent.Width;
                        _gbMotionFeedbackRefresh = false;
                    }
                }

                // Now need to calc the size of the whole control based on the required height of the GroupBox controls

                int reqHeight = GetRequiredHeight();

                if (reqHeight > MinimumSize.Height)
                {
                    var newHeight = reqHeight + YPadding;

                    if (Height != newHeight)
                    {
                        Height = newHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the editor's change event, including its flag for a change to every parameter.
        /// </summary>
        private void _motionManagerControl_ParameterValuesChanged(object sender, MMParamsChangedEventArgs e)
        {
            OnMotionManagerParameterChanged(e.ChangedParam, e.MultipleParamsChanged);
        }

        /// <summary>
        /// Saving needs an open primary project, so leaving the editor with no project open keeps
        /// edits pending.
        /// </summary>
        private void _motionManagerControl_Leave(object sender, EventArgs e)
        {
            if (APEnvironment.PrimaryProject != null)
            {
                SaveMMParameters(false);
            }
        }

        /// <summary>
        /// A change to all parameters replaces the pending list with every editor parameter and
        /// blocks further recording until the next save. A single change updates the value of an
        /// entry with the same name or appends a new one. Either path marks the project as changed;
        /// a null parameter without the all-parameters flag records nothing.
        /// </summary>
        private void OnMotionManagerParameterChanged(IMotionManagerParameter mmParam, bool modAll = false)
        {
            if (!_allMMParamsToMod)
            {
                if (modAll && (_motionManagerControl != null))
                {
                    _modifiedMotionManagerParameters.Clear();
                    _modifiedMotionManagerParameters.AddRange(_motionManagerControl.AllParameters);
                    _allMMParamsToMod = true;
                    APEnvironment.PrimaryProject.SetDirty(true);
                }
                else if (mmParam != null)
                {
                    var existParam = _modifiedMotionManagerParameters.FirstOrDefault(p => p.Name == mmParam.Name);
                    if (existParam != null)
                    {
                        existParam.Value = mmParam.Value;
                    }
                    else
                    {
                        _modifiedMotionManagerParameters.Add(mmParam);
                    }

                    APEnvironment.PrimaryProject.SetDirty(true);
                }
            }
        }

        /// <summary>
        /// Writes pending values into the motion object found below the device. If the lookup
        /// throws, the failure is logged and the list is kept for a later attempt. If no object is
        /// found, the list is also kept. The pending list and the all-parameters flag are cleared
        /// only after an object was found, even when no value needed writing.
        /// </summary>
        private void SaveMMParameters(bool createNewIfNotExist = false)
        {
            if (!_modifiedMotionManagerParameters.Any())
            {
                return;
            }

            IMotionManagerObject mmObj = null;

            try
            {
                mmObj = ProjectHelper.FindObjectBelow<IMotionManagerObject>(_monitoredDevice.DeviceId);
            }
            catch (Exception ex)
            {
                MotionManagerDebug.Log("Exception getting Motion Manager object: " + ex.Message, showWarning: true);

                return;
            }

            if (mmObj != null)
            {
                // First get only the existing params that have changed 
                var existParamsChanged = new List<IMotionManagerParameter>();
                foreach (var mmParam in _modifiedMotionManagerParameters)
                {
                    var curValue = mmObj.GetMotionManagerValue(mmParam.Name);
                    // Only parameters that already have a value in the object and whose value
                    // differs are written; a name with no stored value is only passed to
                    // SetMotionManagerValue when createNewIfNotExist is set.
                    if (curValue.HasValue ? mmParam.Value != curValue.Value : createNewIfNotExist)
                    {
                        existParamsChanged.Add(mmParam);
                    }
                }

                if (existParamsChanged.Any())
                {
                    IMetaObject mmObj2 = null;

                    try
                    {
                        // Values are written to a modifiable copy of the object, fetched by
                        // project handle and object GUID.
                        mmObj2 = APEnvironment.ObjectMgr.GetObjectToModify(mmObj.MetaObject.ProjectHandle, mmObj.MetaObject.ObjectGuid);

                        if (mmObj2?.Object is IMotionManagerObject motionMgrObj)
                        {
                            foreach (var mmParam in existParamsChanged)
                            {
                                motionMgrObj.SetMotionManagerValue(mmParam.Name, mmParam.Value, createNewIfNotExist);
                            }
                        }
                    }
                    finally
                    {
                        if (mmObj2 != null)
                        {
                            // Runs in finally so the modifiable object is handed back to the
                            // object manager even when a set call throws.
                            APEnvironment.ObjectMgr.SetObject(mmObj2, mmObj2.IsToModify);
                        }
                    }
                }

                _modifiedMotionManagerParameters.Clear();
                _allMMParamsToMod = false;
            }
        }

        /// <summary>
        /// Attempts to get the max value of a parameter as a rounded int
        /// </summary>
        /// <param name="paramValue"></param>
        /// <param name="rawValue"></param>
        /// <returns></returns>
        private bool GetHostParameterMaxRawValue(string paramValue, out int rawValue)
        {
            // Zero is the result whenever false is returned.
            rawValue = 0;

            // A null or non-numeric string fails to parse here and returns false.
            if (decimal.TryParse(paramValue, out decimal mmMaxLimit))
            {
                try
                {
                    // Scales the decimal value into an integer using the device's decimal places.
                    // Example: "12.5" with 2 places gives 12.5 × 100 = 1250. A value too large for
                    // int throws on the cast and is caught, so false is returned.
                    rawValue = (int)(mmMaxLimit * (decimal)Math.Pow(10, _monitoredDevice.UserValues.DecimalPlaces));
                    return true;
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Reads four host parameters by ID into speed, acceleration, deceleration and jerk limits.
        /// Any limit that is missing, unparsable or out of range becomes -1, and all four are -1
        /// when there is no parameter set.
        /// </summary>
        private void GetApplicationLimits(IParameterSet paramSet, out int maxSpeed, out int maxAccel, out int maxDecel, out int maxJerk)
        {
            if (paramSet != null)
            {
                if (!GetHostParameterMaxRawValue(paramSet.GetParameter(450000021L)?.Value, out maxSpeed))
                {
                    maxSpeed = -1;
                }

                if (!GetHostParameterMaxRawValue(paramSet.GetParameter(450000022L)?.Value, out maxAccel))
                {
                    maxAccel = -1;
                }

                if (!GetHostParameterMaxRawValue(paramSet.GetParameter(450000023L)?.Value, out maxDecel))
                {
                    maxDecel = -1;
                }

                if (!GetHostParameterMaxRawValue(paramSet.GetParameter(450000024L)?.Value, out maxJerk))
                {
                    maxJerk = -1;
                }
            }
            else
            {
                maxJerk = maxDecel = maxAccel = maxSpeed = -1;
            }
        }

        // First get existing params from Motion Manager object
        private IEnumerable<IMotionManagerParameter> GetMMParamsFromMMObj()
        {
            IMotionManagerObject mmObj = null;

            try
            {
                mmObj = ProjectHelper.FindObjectBelow<IMotionManagerObject>(_monitoredDevice.DeviceId);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }

            if (mmObj != null)
            {
                var retMMParams = new List<IMotionManagerParameter>();
                var newParam = false;
                int maxSpeed;
                int maxAccel;
                int maxDecel;
                int maxJerk;

                GetApplicationLimits(GetAxisHostParams(), out maxSpeed, out maxAccel, out maxDecel, out maxJerk);

                foreach (var mmParam in MMHelper.MotionManagerParameters)
                {
                    var existValue = 0;
                    bool valueApplied = false;
                    var maxValue = -1;

                    // Only an int stored value is taken; anything else, such as no stored value,
                    // falls back to the default, which is then written back.
                    if (mmObj.GetMotionManagerValue(mmParam.Key) is int objValue)
                    {
                        existValue = objValue;
                    }
                    else
                    {
                        existValue = MotionManagerHelper.GetDefaultValue(mmParam.Key);
                        valueApplied = true;
                    }

                    if (!MMHelper.IsSelectionParameter(mmParam.Key))
                    {
                        switch (mmParam.Key)
                        {
                            case var scn when scn.Contains("Speed") || scn.Contains("Velocity"):
                                maxValue = maxSpeed;
                                break;
                            case var scn when scn.Contains("Accel"):
                                maxValue = maxAccel;
                                break;
                            case var scn when scn.Contains("Decel"):
                                maxValue = maxDecel;
                                break;
                            case var scn when scn.Contains("Jerk"):
                                maxValue = maxJerk;
                                break;
                        }

                        // A -1 limit means no limit could be read, so the value is not capped.
                        // Example: a stored speed of 5000 with a limit of 3000 becomes 3000 and is
                        // marked for writing.
                        if (maxValue != -1)
                        {
                            if (existValue > maxValue)
                            {
                                existValue = maxValue;
                                valueApplied = true;
                            }
                        }
                    }

                    // The limit, or -1, goes to the parameter as its maximum.
                    var param = new MotionManagerParameter(mmParam.Key, mmParam.Value, parameter: null, existValue, maxValue);
                    retMMParams.Add(param);

                    if (valueApplied)
                    {
                        OnMotionManagerParameterChanged(param);
                        newParam = true;
                    }
                }

                if (newParam)
                {
                    SaveMMParameters(createNewIfNotExist: true);
                }

                return retMMParams;
            }

            return null;
        }

        /// <summary>
        /// Chooses the status row by the label's control name; the hyphen is shown only when that
        /// row's detail label has text. Any other name does nothing.
        /// </summary>
        private void UpdateDetailHyphenVisibility(string labelIdent)
        {
            if (labelIdent == "labelDeviceStatusValue")
            {
                deviceStateHyphen.Visible = labelStatusDetailValue.Text != string.Empty;
            }
            else if (labelIdent == "labelPLCopenStatusValue")
            {
                plcOpenStateHyphen.Visible = plcOpenMotionValue.Text != string.Empty;
            }
        }

        /// <summary>
        /// Performs pre-emptive measurement of a sum of the parent panel plus the GroupBox controls (of the UserControl)
        /// to get an idea of physical size required
        /// </summary>
        /// <returns></returns>
        private int GetRequiredHeight()
        {
            int hStatus = 0;

            foreach (Control ctrl in Controls)
            {
                hStatus += ctrl.Height;
            }

            return hStatus;
        }

        // Has to be done in code-behind as embedded Motion Manager needs to know the network address of the device to re-create it if needed
        private bool CreateMotionManager()
        {
            if (APEnvironment.ObjectMgr.GetObjectToRead(_monitoredDevice.ProjectHandle, _monitoredDevice.ParentDevice)?.Object is IDeviceObject deviceObject)
            {
                if (deviceObject.CommunicationSettings.Address is ElreVia.Comms.ICTDeviceAddress addr)
                {
                    var commsAddr = addr.CreateCommsAddress();

                    if (commsAddr != null)
                    {
                        var commsProtocol = addr.CreateCommsProtocol();

                        if (commsProtocol != null)
                        {
                            // The axis number is the menu number minus 61; for example, menu
                            // number 63 gives axis 2.
                            var axisNumber = _monitoredDevice.MenuNumber - 61;

                            _motionManagerControl = new MotionManagerControl(
                                axisNumber,
                                _monitoredDevice.UserValues.DecimalPlaces,
                                commsProtocol,
                                commsAddr,
                                GetMMParamsFromMMObj(),
                                true,
                                false)
                            {
                                Dock = DockStyle.Top,
                                AutoSize = true,
                                Name = "MotionManagerControl"
                            };

                            _motionManagerControl.EnableControl(true);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Detaches both editor handlers before the old editor is removed and disposed, so the new
        /// editor's events are not handled twice. When the new editor is built it is added and
        /// hooked the same way as in the constructor, then the control is repainted.
        /// </summary>
        private bool ReCreateMotionManager()
        {
            if (_motionManagerControl != null)
            {
                _motionManagerControl.ParameterValuesChanged -= _motionManagerControl_ParameterValuesChanged;
                _motionManagerControl.Leave -= _motionManagerControl_Leave;

                if (panelMotionManagerControl.Controls.Find("MotionManagerControl", false).FirstOrDefault() is MotionManagerControl ctrl)
                {
                    panelMotionManagerControl.Controls.Remove(ctrl);
                }

                _motionManagerControl?.Dispose();

                _motionManagerControl = null;
            }

            if (CreateMotionManager())
            {
                panelMotionManagerControl.Controls.Add(_motionManagerControl);
                _motionManagerControl.ParameterValuesChanged += _motionManagerControl_ParameterValuesChanged;
                _motionManagerControl.Leave += _motionManagerControl_Leave;

                Refresh();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the host parameter set of the device's first connector in the child role, or
        /// null when the device object or such a connector is missing.
        /// </summary>
        private IParameterSet GetAxisHostParams()
        {
            // Get mounting config from the motion axis config
            var motionDeviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_monitoredDevice.ProjectHandle, _monitoredDevice.DeviceId)?.Object as IDeviceObject;

            if (motionDeviceObject != null)
            {
                var hostConnector = motionDeviceObject.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);

                if (hostConnector != null)
                {
                    return hostConnector.HostParameterSet;
                }
            }

            return null;
        }

        /// <summary>
        /// Overrides OnSizeChanged() from System.Windows.Forms.UserControl
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Each width change here fires the hooked group boxes' Resize handlers, which can then
            // grow this control's height.
            base.OnSizeChanged(e);

            foreach (var ctrl in Controls)
            {
                // Ensure all children are the same width as the device monitor itself
                ((Control)ctrl).Width = Width;
            }
        }

        /// <summary>
        /// Composited painting double-buffers all descendants together, which lets overlapping
        /// scope and panel controls redraw without flicker.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams ret = base.CreateParams;
                ret.Style &= ~0x02000000;   // Turn off WS_CLIPCHILDREN
                ret.ExStyle |= 0x02000000;    // Turn on WS_EX_COMPOSITED
                return ret;
            }
        }

        #region --------------------------Windows Form Designer generated code-------------------------------

        /// <summary>
        /// Disposes the designer component container, if one exists, before the base disposal.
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
        /// The control's direct children added here are the ones GetRequiredHeight sums and
        /// OnSizeChanged widens. The device-info panel built here is hidden again in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxStatusInfo = new System.Windows.Forms.GroupBox();
            this.tlpPLCopenState = new System.Windows.Forms.TableLayoutPanel();
            this.labelPLCopenState = new System.Windows.Forms.Label();
            this.tlpPLCopenStateDetail = new System.Windows.Forms.TableLayoutPanel();
            this.plcOpenStateHyphen = new System.Windows.Forms.Label();
            this.plcOpenMotionValue = new System.Windows.Forms.Label();
            this.labelPLCopenStatusValue = new System.Windows.Forms.Label();
            this.tlpDeviceState = new System.Windows.Forms.TableLayoutPanel();
            this.labelDeviceState = new System.Windows.Forms.Label();
            this.tlpDeviceStateDetail = new System.Windows.Forms.TableLayoutPanel();
            this.labelStatusDetailValue = new System.Windows.Forms.Label();
            this.labelDeviceStatusValue = new System.Windows.Forms.Label();
            this.deviceStateHyphen = new System.Windows.Forms.Label();
            this.groupBoxMotionFeedback = new System.Windows.Forms.GroupBox();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.panelDeviceInfo = new System.Windows.Forms.Panel();
            this.spacerPanel = new System.Windows.Forms.Panel();
            this.panelMotionManagerContainer = new System.Windows.Forms.Panel();
            this.panelMotionManagerControl = new System.Windows.Forms.Panel();
            this.panelMotionManagerTop = new System.Windows.Forms.Panel();
            this.buttonMin = new System.Windows.Forms.Button();
            this.labelMotionManager = new System.Windows.Forms.Label();
            this.groupBoxStatusInfo.SuspendLayout();
            this.tlpPLCopenState.SuspendLayout();
            this.tlpPLCopenStateDetail.SuspendLayout();
            this.tlpDeviceState.SuspendLayout();
            this.tlpDeviceStateDetail.SuspendLayout();
            this.panelDeviceInfo.SuspendLayout();
            this.panelMotionManagerContainer.SuspendLayout();
            this.panelMotionManagerTop.SuspendLayout();
            this.SuspendLayout();
            // groupBoxStatusInfo
            this.groupBoxStatusInfo.AutoSize = true;
            this.groupBoxStatusInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBoxStatusInfo.Controls.Add(this.tlpPLCopenState);
            this.groupBoxStatusInfo.Controls.Add(this.tlpDeviceState);
            this.groupBoxStatusInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxStatusInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxStatusInfo.Location = new System.Drawing.Point(0, 26);
            this.groupBoxStatusInfo.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.groupBoxStatusInfo.MinimumSize = new System.Drawing.Size(204, 56);
            this.groupBoxStatusInfo.Name = "groupBoxStatusInfo";
            this.groupBoxStatusInfo.Size = new System.Drawing.Size(204, 109);
            this.groupBoxStatusInfo.TabIndex = 4;
            this.groupBoxStatusInfo.TabStop = false;
            // tlpPLCopenState
            this.tlpPLCopenState.AutoSize = true;
            this.tlpPLCopenState.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpPLCopenState.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
            this.tlpPLCopenState.ColumnCount = 1;
            this.tlpPLCopenState.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpPLCopenState.Controls.Add(this.labelPLCopenState, 0, 0);
            this.tlpPLCopenState.Controls.Add(this.tlpPLCopenStateDetail, 0, 1);
            this.tlpPLCopenState.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpPLCopenState.Location = new System.Drawing.Point(3, 61);
            this.tlpPLCopenState.MinimumSize = new System.Drawing.Size(198, 0);
            this.tlpPLCopenState.Name = "tlpPLCopenState";
            this.tlpPLCopenState.RowCount = 2;
            this.tlpPLCopenState.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpPLCopenState.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpPLCopenState.Size = new System.Drawing.Size(198, 45);
            this.tlpPLCopenState.TabIndex = 4;
            // labelPLCopenState
            this.labelPLCopenState.AutoSize = true;
            this.labelPLCopenState.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPLCopenState.Location = new System.Drawing.Point(2, 5);
            this.labelPLCopenState.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.labelPLCopenState.Name = "labelPLCopenState";
            this.labelPLCopenState.Size = new System.Drawing.Size(92, 13);
            this.labelPLCopenState.TabIndex = 2;
            this.labelPLCopenState.Text = "PLCopen State";
            // tlpPLCopenStateDetail
            this.tlpPLCopenStateDetail.AutoSize = true;
            this.tlpPLCopenStateDetail.ColumnCount = 3;
            this.tlpPLCopenStateDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPLCopenStateDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPLCopenStateDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpPLCopenStateDetail.Controls.Add(this.plcOpenStateHyphen, 1, 0);
            this.tlpPLCopenStateDetail.Controls.Add(this.plcOpenMotionValue, 2, 0);
            this.tlpPLCopenStateDetail.Controls.Add(this.labelPLCopenStatusValue, 0, 0);
            this.tlpPLCopenStateDetail.Location = new System.Drawing.Point(2, 24);
            this.tlpPLCopenStateDetail.Margin = new System.Windows.Forms.Padding(0);
            this.tlpPLCopenStateDetail.Name = "tlpPLCopenStateDetail";
            this.tlpPLCopenStateDetail.RowCount = 1;
            this.tlpPLCopenStateDetail.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpPLCopenStateDetail.Size = new System.Drawing.Size(35, 19);
            this.tlpPLCopenStateDetail.TabIndex = 3;
            // plcOpenStateHyphen
            this.plcOpenStateHyphen.AutoSize = true;
            this.plcOpenStateHyphen.Location = new System.Drawing.Point(20, 3);
            this.plcOpenStateHyphen.Margin = new System.Windows.Forms.Padding(1, 3, 1, 0);
            this.plcOpenStateHyphen.Name = "plcOpenStateHyphen";
            this.plcOpenStateHyphen.Size = new System.Drawing.Size(11, 13);
            this.plcOpenStateHyphen.TabIndex = 6;
            this.plcOpenStateHyphen.Text = "-";
            // plcOpenMotionValue
            this.plcOpenMotionValue.AutoSize = true;
            this.plcOpenMotionValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.plcOpenMotionValue.Location = new System.Drawing.Point(32, 3);
            this.plcOpenMotionValue.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.plcOpenMotionValue.Name = "plcOpenMotionValue";
            this.plcOpenMotionValue.Size = new System.Drawing.Size(0, 13);
            this.plcOpenMotionValue.TabIndex = 4;
            // labelPLCopenStatusValue
            this.labelPLCopenStatusValue.AutoSize = true;
            this.labelPLCopenStatusValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPLCopenStatusValue.Location = new System.Drawing.Point(3, 3);
            this.labelPLCopenStatusValue.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.labelPLCopenStatusValue.Name = "labelPLCopenStatusValue";
            this.labelPLCopenStatusValue.Size = new System.Drawing.Size(16, 13);
            this.labelPLCopenStatusValue.TabIndex = 3;
            this.labelPLCopenStatusValue.Text = "...";
            // tlpDeviceState
            this.tlpDeviceState.AutoSize = true;
            this.tlpDeviceState.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpDeviceState.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
            this.tlpDeviceState.ColumnCount = 1;
            this.tlpDeviceState.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpDeviceState.Controls.Add(this.labelDeviceState, 0, 0);
            this.tlpDeviceState.Controls.Add(this.tlpDeviceStateDetail, 0, 1);
            this.tlpDeviceState.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpDeviceState.Location = new System.Drawing.Point(3, 16);
            this.tlpDeviceState.MinimumSize = new System.Drawing.Size(198, 0);
            this.tlpDeviceState.Name = "tlpDeviceState";
            this.tlpDeviceState.RowCount = 2;
            this.tlpDeviceState.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpDeviceState.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpDeviceState.Size = new System.Drawing.Size(198, 45);
            this.tlpDeviceState.TabIndex = 3;
            // labelDeviceState
            this.labelDeviceState.AutoSize = true;
            this.labelDeviceState.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceState.Location = new System.Drawing.Point(2, 5);
            this.labelDeviceState.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.labelDeviceState.Name = "labelDeviceState";
            this.labelDeviceState.Size = new System.Drawing.Size(80, 13);
            this.labelDeviceState.TabIndex = 2;
            this.labelDeviceState.Text = "Device State";
            // tlpDeviceStateDetail
            this.tlpDeviceStateDetail.AutoSize = true;
            this.tlpDeviceStateDetail.ColumnCount = 3;
            this.tlpDeviceStateDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpDeviceStateDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpDeviceStateDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpDeviceStateDetail.Controls.Add(this.labelStatusDetailValue, 2, 0);
            this.tlpDeviceStateDetail.Controls.Add(this.labelDeviceStatusValue, 0, 0);
            this.tlpDeviceStateDetail.Controls.Add(this.deviceStateHyphen, 1, 0);
            this.tlpDeviceStateDetail.Location = new System.Drawing.Point(2, 24);
            this.tlpDeviceStateDetail.Margin = new System.Windows.Forms.Padding(0);
            this.tlpDeviceStateDetail.Name = "tlpDeviceStateDetail";
            this.tlpDeviceStateDetail.RowCount = 1;
            this.tlpDeviceStateDetail.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpDeviceStateDetail.Size = new System.Drawing.Size(35, 19);
            this.tlpDeviceStateDetail.TabIndex = 3;
            // labelStatusDetailValue
            this.labelStatusDetailValue.AutoSize = true;
            this.labelStatusDetailValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStatusDetailValue.Location = new System.Drawing.Point(32, 3);
            this.labelStatusDetailValue.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.labelStatusDetailValue.Name = "labelStatusDetailValue";
            this.labelStatusDetailValue.Size = new System.Drawing.Size(0, 13);
            this.labelStatusDetailValue.TabIndex = 4;
            // labelDeviceStatusValue
            this.labelDeviceStatusValue.AutoSize = true;
            this.labelDeviceStatusValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceStatusValue.Location = new System.Drawing.Point(3, 3);
            this.labelDeviceStatusValue.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.labelDeviceStatusValue.Name = "labelDeviceStatusValue";
            this.labelDeviceStatusValue.Size = new System.Drawing.Size(16, 13);
            this.labelDeviceStatusValue.TabIndex = 3;
            this.labelDeviceStatusValue.Text = "...";
            // deviceStateHyphen
            this.deviceStateHyphen.AutoSize = true;
            this.deviceStateHyphen.Location = new System.Drawing.Point(20, 3);
            this.deviceStateHyphen.Margin = new System.Windows.Forms.Padding(1, 3, 1, 0);
            this.deviceStateHyphen.Name = "deviceStateHyphen";
            this.deviceStateHyphen.Size = new System.Drawing.Size(11, 13);
            this.deviceStateHyphen.TabIndex = 5;
            this.deviceStateHyphen.Text = "-";
            // groupBoxMotionFeedback
            this.groupBoxMotionFeedback.AutoSize = true;
            this.groupBoxMotionFeedback.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxMotionFeedback.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxMotionFeedback.Location = new System.Drawing.Point(0, 135);
            this.groupBoxMotionFeedback.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.groupBoxMotionFeedback.MinimumSize = new System.Drawing.Size(204, 100);
            this.groupBoxMotionFeedback.Name = "groupBoxMotionFeedback";
            this.groupBoxMotionFeedback.Size = new System.Drawing.Size(204, 100);
            this.groupBoxMotionFeedback.TabIndex = 7;
            this.groupBoxMotionFeedback.TabStop = false;
            // labelDeviceName
            this.labelDeviceName.AutoSize = true;
            this.labelDeviceName.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceName.Location = new System.Drawing.Point(4, 4);
            this.labelDeviceName.Name = "labelDeviceName";
            this.labelDeviceName.Size = new System.Drawing.Size(92, 15);
            this.labelDeviceName.TabIndex = 0;
            this.labelDeviceName.Text = "Device Name";
            // panelDeviceInfo
            this.panelDeviceInfo.AutoSize = true;
            this.panelDeviceInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDeviceInfo.Controls.Add(this.labelDeviceName);
            this.panelDeviceInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceInfo.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceInfo.MinimumSize = new System.Drawing.Size(204, 26);
            this.panelDeviceInfo.Name = "panelDeviceInfo";
            this.panelDeviceInfo.Size = new System.Drawing.Size(204, 26);
            this.panelDeviceInfo.TabIndex = 1;
            // spacerPanel
            this.spacerPanel.AutoSize = true;
            this.spacerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.spacerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.spacerPanel.Location = new System.Drawing.Point(0, 235);
            this.spacerPanel.MinimumSize = new System.Drawing.Size(0, 3);
            this.spacerPanel.Name = "spacerPanel";
            this.spacerPanel.Size = new System.Drawing.Size(204, 3);
            this.spacerPanel.TabIndex = 8;
            // panelMotionManagerContainer
            this.panelMotionManagerContainer.AutoSize = true;
            this.panelMotionManagerContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMotionManagerContainer.Controls.Add(this.panelMotionManagerControl);
            this.panelMotionManagerContainer.Controls.Add(this.panelMotionManagerTop);
            this.panelMotionManagerContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMotionManagerContainer.Location = new System.Drawing.Point(0, 238);
            this.panelMotionManagerContainer.Name = "panelMotionManagerContainer";
            this.panelMotionManagerContainer.Size = new System.Drawing.Size(204, 25);
            this.panelMotionManagerContainer.TabIndex = 9;
            // panelMotionManagerControl
            this.panelMotionManagerControl.AutoSize = true;
            this.panelMotionManagerControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMotionManagerControl.Location = new System.Drawing.Point(0, 23);
            this.panelMotionManagerControl.Name = "panelMotionManagerControl";
            this.panelMotionManagerControl.Size = new System.Drawing.Size(202, 0);
            this.panelMotionManagerControl.TabIndex = 1;
            // panelMotionManagerTop
            this.panelMotionManagerTop.Controls.Add(this.buttonMin);
            this.panelMotionManagerTop.Controls.Add(this.labelMotionManager);
            this.panelMotionManagerTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMotionManagerTop.Location = new System.Drawing.Point(0, 0);
            this.panelMotionManagerTop.Name = "panelMotionManagerTop";
            this.panelMotionManagerTop.Size = new System.Drawing.Size(202, 23);
            this.panelMotionManagerTop.TabIndex = 0;
            // buttonMin
            this.buttonMin.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonMin.Location = new System.Drawing.Point(165, 0);
            this.buttonMin.Name = "buttonMin";
            this.buttonMin.Size = new System.Drawing.Size(37, 23);
            this.buttonMin.TabIndex = 1;
            this.buttonMin.Text = "X";
            this.buttonMin.UseVisualStyleBackColor = true;
            this.buttonMin.Visible = false;
            // labelMotionManager
            this.labelMotionManager.AutoSize = true;
            this.labelMotionManager.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelMotionManager.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMotionManager.Location = new System.Drawing.Point(0, 0);
            this.labelMotionManager.Name = "labelMotionManager";
            this.labelMotionManager.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.labelMotionManager.Size = new System.Drawing.Size(98, 17);
            this.labelMotionManager.TabIndex = 0;
            this.labelMotionManager.Text = "Motion Manager";
            // DetailedDeviceMonitor
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMotionManagerContainer);
            this.Controls.Add(this.spacerPanel);
            this.Controls.Add(this.groupBoxMotionFeedback);
            this.Controls.Add(this.groupBoxStatusInfo);
            this.Controls.Add(this.panelDeviceInfo);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.MinimumSize = new System.Drawing.Size(204, 500);
            this.Name = "DetailedDeviceMonitor";
            this.Size = new System.Drawing.Size(204, 500);
            this.groupBoxStatusInfo.ResumeLayout(false);
            this.groupBoxStatusInfo.PerformLayout();
            this.tlpPLCopenState.ResumeLayout(false);
            this.tlpPLCopenState.PerformLayout();
            this.tlpPLCopenStateDetail.ResumeLayout(false);
            this.tlpPLCopenStateDetail.PerformLayout();
            this.tlpDeviceState.ResumeLayout(false);
            this.tlpDeviceState.PerformLayout();
            this.tlpDeviceStateDetail.ResumeLayout(false);
            this.tlpDeviceStateDetail.PerformLayout();
            this.panelDeviceInfo.ResumeLayout(false);
            this.panelDeviceInfo.PerformLayout();
            this.panelMotionManagerContainer.ResumeLayout(false);
            this.panelMotionManagerContainer.PerformLayout();
            this.panelMotionManagerTop.ResumeLayout(false);
            this.panelMotionManagerTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Never assigned in the shown code, so the Dispose check finds it null.
        /// </summary>
        private IContainer components;
        private GroupBox groupBoxStatusInfo;
        /// <summary>
        /// Receives the value panels and scopes at run time and is the only group box whose width
        /// is forced to its parent's.
        /// </summary>
        private GroupBox groupBoxMotionFeedback;
        private TableLayoutPanel tlpDeviceState;
        private Label labelDeviceState;
        private TableLayoutPanel tlpDeviceStateDetail;
        private TableLayoutPanel tlpPLCopenState;
        private Label labelPLCopenState;
        private TableLayoutPanel tlpPLCopenStateDetail;
        /// <summary>
        /// Holds the PLCopen detail text, to which an error ID can be appended.
        /// </summary>
        private Label plcOpenMotionValue;
        private Label labelPLCopenStatusValue;
        private Label labelStatusDetailValue;
        private Label labelDeviceStatusValue;
        private Label plcOpenStateHyphen;
        private Label deviceStateHyphen;
        private Label labelDeviceName;
        private Panel panelDeviceInfo;
        private Panel spacerPanel;
        private Panel panelMotionManagerContainer;
        /// <summary>
        /// Hosts the embedded editor, which is found here by the name "MotionManagerControl" when
        /// it is rebuilt.
        /// </summary>
        private Panel panelMotionManagerControl;
        private Panel panelMotionManagerTop;
        private Button buttonMin;
        private Label labelMotionManager;
    }
}

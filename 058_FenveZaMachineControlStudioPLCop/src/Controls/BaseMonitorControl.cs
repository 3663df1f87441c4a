using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.Properties;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    /// <summary>
    /// A base class for the monitoring user control, inherits from <see cref="IDeviceMonitorControl"/>.
    /// </summary>
    public abstract class BaseMonitorControl : UserControl, IDeviceMonitorControl
    {
        private PLCopenMonitorStatus _deviceStatus;
        /// <summary>
        /// Both dividers are 0 until SetDPScaling runs, so earlier position values divide by zero
        /// and show as infinity or NaN.
        /// </summary>
        private double _dpScalingDivider;
        private double _speedScalingDivider;
        private bool _suspendScopeUpdates;
        private readonly Font _scopeFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        private readonly Font _scopeFontBold = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);

        /// <summary>
        /// Gets a list of <see cref="IValueScope"/>.
        /// </summary>
        public abstract List<IValueScope> ValueScopes { get; }

        /// <summary>
        /// Gets the base user control of the Monitor.
        /// </summary>
        public virtual UserControl GetBaseUserControl => this;

        /// <summary>
        /// Gets the base control of the monitor.
        /// </summary>
        public virtual Control GetBaseControl => ActiveControl;

        /// <summary>
        /// Gets or sets a value indicating whether monitoring is active.
        /// </summary>
        public bool MonitoringActive { get; set; }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public MonitoredPLCopenDeviceType DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the PLCOpen control state.
        /// </summary>
        public int PLCOpenControlState { get; set; }

        /// <summary>
        /// Gets or sets the PLCOpen motion state.
        /// </summary>
        public int PLCOpenMotionState { get; set; }

        /// <summary>
        /// Gets or sets the device status. <see cref="PLCopenMonitorStatus"/>.
        /// </summary>
        public PLCopenMonitorStatus DeviceStatus
        {
            get
            {
                return _deviceStatus;
            }

            set
            {
                if (_deviceStatus == value)
                {
                    return;
                }

                _deviceStatus = value;
                UpdateStatusActions();
            }
        }

        /// <summary>
        /// Gets the Id of the device.
        /// </summary>
        public Guid DeviceId { get; protected set; }

        /// <summary>
        /// Sets the decimal place scaling.
        /// </summary>
        /// <param name="decimalPlaces">Decimal Places.</param>
        public void SetDPScaling(short decimalPlaces)
        {
            // Example: 3 decimal places gives 1000, so a raw 12345 shows 12.345.
            _dpScalingDivider = Math.Pow(10, decimalPlaces);
            // Speed carries one fewer decimal place. With 0 decimal places the -10 tells
            // UpdateScope to multiply by 10. Example: 2 decimal places gives 10, so a raw 555
            // shows 55.5.
            _speedScalingDivider = decimalPlaces != 0 ? Math.Pow(10, decimalPlaces - 1) : -10;
        }

        /// <summary>
        /// Creates a default scope control.
        /// </summary>
        /// <param name="scopeName">Scope name.</param>
        /// <param name="showTitle">If the title on the scope should be displayed.</param>
        /// <returns>Scope control.</returns>
        public Scope CreateDefaultScope(string scopeName, bool showTitle = false)
        {
            var plcBaseScope = new Scope
            {
                Name = scopeName,
                Dock = DockStyle.Top,
                ForeColor = Color.DodgerBlue,
                Height = 80,
                Font = _scopeFontBold,
                SubTextFont = _scopeFontBold,
                ValueStringFormat = "#0",
            };

            // The name still identifies the scope and its reset item when no title is shown.
            plcBaseScope.Text = showTitle ? scopeName : string.Empty;
            plcBaseScope.ScaleMode = ScopeScaleMode.IncreaseScale;
            plcBaseScope.YAxisLabelsInside = true;

            var scopeContextMenu = new ContextMenuStrip
            {
                AutoSize = false,
                Width = 80,
            };

            // The menu item carries the scope name so OnScopeReset can find the matching value
            // scope.
            scopeContextMenu.Items.Add(
                new ScopeToolStripMenuItem("Reset", Resources.ResetIcon, OnScopeReset)
                {
                    ScopeName = scopeName,
                });

            plcBaseScope.ContextMenuStrip = scopeContextMenu;

            return plcBaseScope;
        }

        /// <summary>
        /// Creates the default scope control for a <see cref="TabPage"/> control.
        /// </summary>
        /// <param name="scopeName">Scope name.</param>
        /// <param name="height">Scope height.</param>
        /// <returns>Scope.</returns>
        public Scope CreateTabPageScope(string scopeName, int height)
        {
            Scope returnScope = CreateDefaultScope(scopeName, false);
            returnScope.Height = height;
            return returnScope;
        }

        /// <summary>
        /// Creates the scaled scope control.
        /// </summary>
        /// <param name="scopeName">Scope name.</param>
        /// <param name="minVal">Lower number of the scale.</param>
        /// <param name="maxVal">Upper number of the scale.</param>
        /// <returns>Scope.</returns>
        public Scope CreateScaledScopeControl(string scopeName, double minVal, double maxVal)
        {
            Scope returnScope = CreateDefaultScope(scopeName, false);

            // A static scale is used only when both limits are non-zero; a range that starts or
            // ends at 0 falls back to the auto-increasing scale.
            if (minVal != 0 && maxVal != 0)
            {
                returnScope.ScaleMode = ScopeScaleMode.StaticScale;
                returnScope.MinimumValue = minVal;
                returnScope.MaximumValue = maxVal;
            }

            return returnScope;
        }

        /// <summary>
        /// Toggles the monitoring to start/ stop.
        /// </summary>
        /// <param name="start">Whether to start.</param>
        public virtual void ToggleMonitoring(bool start)
        {
            if (start)
            {
                if (!MonitoringActive)
                {
                    MonitoringActive = true;

                    // Controllers have no live scopes, so the value scopes are not started or
                    // stopped for them.
                    if (DeviceType != MonitoredPLCopenDeviceType.Controller)
                    {
                        foreach (var item in ValueScopes)
                        {
                            item.Scope.Start();
                        }
                    }
                }
            }
            else if (MonitoringActive)
            {
                MonitoringActive = false;

                if (DeviceType != MonitoredPLCopenDeviceType.Controller)
                {
                    foreach (var item in ValueScopes)
                    {
                        item.Scope.Stop();
                        // Clears the panel so no stale value shows after monitoring stops.
                        item.ValuePanel.DblDisplayValue = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the scope from parameter value.
        /// </summary>
        /// <param name="param">Parameter ID.</param>
        /// <param name="value">Parameter value.</param>
        public void UpdateScope(int param, int value)
        {
            // Set while decimal places or units change, so no value is scaled with half-updated
            // settings.
            if (_suspendScopeUpdates)
            {
                return;
            }

            // Only axis devices map parameters to scope names; other parameters get an empty name
            // and normally match no scope.
            IValueScope valueScope = ValueScopes.FirstOrDefault(vs => vs.Name == GetScopeNameFromParam(param));
            if (valueScope != null && !valueScope.UpdatesSuspended)
            {
                double realValue = value;

                if (valueScope.Name == MonitoringHelper.PercentageLoadScope)
                {
                    // Load arrives in tenths of a percent: 873 shows 87.3.
                    realValue = (double)value / 10.0;
                }
                else if (valueScope.Name == MonitoringHelper.SpeedScope)
                {
                    // A negative divider means multiply: with 0 decimal places a raw 12 shows 120.
                    realValue = _speedScalingDivider < 0 ? value * -_speedScalingDivider : value / _speedScalingDivider;
                }
                else
                {
                    realValue = value / _dpScalingDivider;
                }

                valueScope.ValuePanel.DblDisplayValue = realValue;
                valueScope.Scope.Value = realValue;
            }
        }

        /// <summary>
        /// Enables/disables all the scopes.
        /// </summary>
        /// <param name="enable">Whether the scopes should be enabled.</param>
        /// <param name="reset">Whether the scopes should be reset.</param>
        public void ToggleScopesEnabled(bool enable, bool reset)
        {
            foreach (var scope in ValueScopes)
            {
                scope.Enabled = enable;
                if (reset)
                {
                    // Scopes are reset while disabled without the enable toggle that OnScopeReset
                    // uses.
                    ResetScope(scope.Scope);
                    scope.ValuePanel.DblDisplayValue = 0;
                }
            }
        }

        /// <summary>
        /// Resets all the scopes.
        /// </summary>
        public void ResetScopes()
        {
            foreach (var scope in ValueScopes)
            {
                ResetScope(scope.Scope);
            }
        }

        /// <summary>
        /// Resets a specific scope.
        /// </summary>
        /// <param name="scope">The scope to be reset.</param>
        public void ResetScope(Scope scope)
        {
            scope.Clear();
            scope.Refresh();
        }

        /// <summary>
        /// Updates a user control (or sub-controls) representing a child device from a parameter update.
        /// </summary>
        /// <param name="param">Id of the parameter.</param>
        /// <param name="value">The parameter value.</param>
        public abstract void UpdateChildCtrlFromParameter(int param, object value);

        /// <summary>
        /// Updates the user control status actions, affecting the background colour, control visibility and scope enabled states.
        /// </summary>
        public abstract void UpdateStatusActions();

        /// <summary>
        /// Refreshes the parameter values of the user control.
        /// </summary>
        public abstract void RefreshValues();

        /// <summary>
        /// Monitors Check Status transactions and notifies the user if normal operation limits are exceeded.
        /// </summary>
        public abstract void CheckApplicationLimits();

        /// <summary>
        /// Saves backup settings.
        /// </summary>
        public virtual void Save()
        {
        }

        /// <summary>
        /// Called when the device has been updated (value changed) on the device.
        /// </summary>
        /// <param name="update">Type of update. <see cref="MonitoringUpdate"/>.</param>
        /// <param name="newValue">The updated value.</param>
        public virtual void OnMonitoredDeviceUpdated(MonitoringUpdate update, object newValue)
        {
            switch (update)
            {
                case MonitoringUpdate.DecimalPlaces:
                    if (newValue is short decimalPlaces)
                    {
                        // Blocks UpdateScope while the two dividers are replaced.
                        _suspendScopeUpdates = true;
                        SetDPScaling(decimalPlaces);
                        _suspendScopeUpdates = false;
                    }

                    break;
                case MonitoringUpdate.UserDefinedUnits:
                    if (newValue is string newUnit)
                    {
                        _suspendScopeUpdates = true;

                        foreach (var scope in ValueScopes)
                        {
                            if (scope.Name == MonitoringHelper.PercentageLoadScope)
                            {
                                // newUnit is reassigned, so every scope after the load scope also
                                // gets the "% " prefix, and repeats add it again.
                                newUnit = "% " + newUnit;
                            }

                            scope.ValuePanel.UserUnits = newUnit;
                        }

                        _suspendScopeUpdates = false;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Toggles the resize.
        /// </summary>
        protected void ToggleResize()
        {
            // Changing the width and setting it back forces a layout pass with no net size change.
            Width += 1;
            Width -= 1;
        }

        /// <summary>
        /// Shows a scopes context menu when a user right clicks on it.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        protected void ScopeContainer_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Matches a scope name to a scope control
                if (sender is Control senderControl
                    && senderControl.GetChildAtPoint(e.Location) is Scope scopeControl
                    && !scopeControl.Enabled
                    && scopeControl.ContextMenuStrip != null)
                {
                    scopeControl.ContextMenuStrip.Show(senderControl, e.Location);
                }
            }
        }

        /// <summary>
        /// Returns the scope name from the linked parameter value.
        /// </summary>
        /// <param name="pNo">The parameter number.</param>
        /// <returns>The scope name.</returns>
        private string GetScopeNameFromParam(int pNo)
        {
            string name = string.Empty;

            if (DeviceType == MonitoredPLCopenDeviceType.RemoteAxis || DeviceType == MonitoredPLCopenDeviceType.LocalAxis)
            {
                name = pNo == ParameterIds.ParamIDs.ParamAMCSlavePos ? MonitoringHelper.PositionScope :
                    pNo == ParameterIds.ParamIDs.ParamAMCSlaveSpeed ? MonitoringHelper.SpeedScope :
                    pNo == ParameterIds.ParamIDs.ParamPercentageLoad ? MonitoringHelper.PercentageLoadScope : string.Empty;
            }

            return name;
        }

        /// <summary>
        /// Resets scope on context menu click event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void OnScopeReset(object sender, EventArgs e)
        {
            if (sender is ScopeToolStripMenuItem scopeContextMenuItem && ValueScopes.FirstOrDefault(vs => vs.Name == scopeContextMenuItem.ScopeName) is IValueScope reset)
            {
                // Blocks live values for this scope so the reset is not overwritten halfway
                // through.
                reset.UpdatesSuspended = true;

                // The scope is enabled briefly so Clear and Refresh take effect, then put back to
                // disabled.
                if (!reset.Scope.Enabled)
                {
                    reset.Scope.Enabled = true;
                    ResetScope(reset.Scope);
                    reset.Scope.Enabled = false;
                }
                else
                {
                    ResetScope(reset.Scope);
                }

                reset.ValuePanel.DblDisplayValue = 0;
                reset.UpdatesSuspended = false;
            }
        }
    }
}

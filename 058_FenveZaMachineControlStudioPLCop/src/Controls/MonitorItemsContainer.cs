using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    public partial class MonitorItemsContainer : UserControl
    {
        IPLCopenParameterManager _plcOpenParamManager;
        /// <summary>
        /// Keyed by menu number, so two devices sharing a menu number make Add throw when monitors
        /// are rebuilt.
        /// </summary>
        Dictionary<int, IDeviceMonitorControl> _monitoringControls;
        private bool _parameterRead;
        /// <summary>
        /// Holds menu numbers waiting for a background read; -1 means read every menu.
        /// </summary>
        private List<int> _paramReadQueue;
        /// <summary>
        /// A stopped thread cannot be restarted, so QueueTryReadParams builds a new one once this
        /// has finished.
        /// </summary>
        Thread _requestQueue;
        /// <summary>
        /// Gates the read thread: Reset pauses it while the queue is edited and Set lets it
        /// continue.
        /// </summary>
        ManualResetEvent _mre;

        /// <summary>
        /// The device hosting the selected device. This may be the same, or it could be the MotionManager or ApplicationProgramming. Depends on what selection they have chosen.
        /// </summary>
        IDeviceObject MonitoringHost { get { return MonitoringSelection.MCiParent; } }
        public bool IsMonitoring { get; private set; }
        public IMonitoringSelection MonitoringSelection { get; private set; }
        public bool CanMonitor
        {
            get
            {
                // False before any monitor has been built and whenever the selection produced
                // none.
                return _monitoringControls?.Any() ?? false;
            }
        }

        public MonitorItemsContainer()
        {
            InitializeComponent();
            _paramReadQueue = new List<int>();
            _mre = new ManualResetEvent(false);
            _requestQueue = new Thread(ReadQueue);
            _monitoringControls = new Dictionary<int, IDeviceMonitorControl>();
        }

        public void UpdateMonitorsProperty(MonitoringUpdate requiredUpdate, Guid updatedDevice, object updatedValue)
        {
            // For updating monitor for new properties like device name/device type.
            if (MonitoringSelection != null)
            {
                if (MonitoringSelection.IsCollection)
                {
                    // If no monitor matches the device, this gives a default pair with a null
                    // value, which UpdateMonitorControlProperty ignores.
                    var monitorToUpdate = _monitoringControls.FirstOrDefault(c => c.Value.DeviceId == updatedDevice);
                    UpdateMonitorControlProperty(monitorToUpdate.Value, requiredUpdate, updatedValue);
                }
                else
                {
                    if (MonitoringSelection.SelectedAxisDevice != null)
                    {
                        // A single selection only ever holds one monitor, so the first entry is
                        // that monitor.
                        UpdateMonitorControlProperty(_monitoringControls.FirstOrDefault().Value, requiredUpdate, updatedValue);
                    }
                }
            }
        }

        /// <summary>
        /// Some Motion Manager Parameters (e.g. MaxSpeed, MinSpeed) require checking against the current application window limits.
        /// </summary>
        public void CheckApplicationLimitsForMotionManager()
        {
            // Throws if called before UpdateMonitorsFull has set a selection.
            if (MonitoringSelection.SelectedAxisDevice != null)
            {
                // Update scope and current values.
                _monitoringControls.FirstOrDefault().Value?.CheckApplicationLimits();
            }
        }

        public void UpdateMonitorsFull(bool startMonitors, IMonitoringSelection monitoringSelection)
        {
            if (monitoringSelection != null)
            {
                // Stop/close any existing Comms & CommsConfig objects. And then create any new monitors.
                ClearMonitors();
                MonitoringSelection = monitoringSelection;
                
                // Each new monitor needs build-up the monitor and the check needs potentially attaching to param manager events.
                if (MonitoringSelection.IsCollection)
                {
                    foreach (var device in MonitoringSelection.MonitoredPLCopenDevices)
                    {
                        // Collections get the compact monitor, one per device, keyed by menu
                        // number for routing parameter updates.
                        _monitoringControls.Add(device.MenuNumber, new BasicDeviceMonitor(device, startMonitors));
                    }
                }
                else
                {
                    if (MonitoringSelection.SelectedAxisDevice != null)
                    {
                        _monitoringControls.Add(MonitoringSelection.SelectedAxisDevice.MenuNumber, new DetailedDeviceMonitor(MonitoringSelection.SelectedAxisDevice, startMonitors));
                    }
                }

                // Add created user control monitor to containing flow panel.
                foreach (var monitor in _monitoringControls.Values)
                {
                    // Monitors are only added to the panel after every one is built, so a failed
                    // Add leaves the panel empty rather than half filled.
                    monitorsFlowPanel.Controls.Add(monitor.GetBaseUserControl);
                }

                if (startMonitors)
                {
                    StartMonitoring();
                }
            }
        }

        private void UpdateMonitorControlProperty(IDeviceMonitorControl control, MonitoringUpdate update, object updatedValue)
        {
            if (control != null)
            {
                switch (update)
                {
                    case MonitoringUpdate.Name:
                        string newName = updatedValue as string;

                        if (newName != null)
                        {
                            if (MonitoringSelection.IsCollection)
                            {
                                // Need to update in the monitoring selection too, so this persists between clearing monitors for collection monitoring.
                                var value = MonitoringSelection.MonitoredPLCopenDevices.FirstOrDefault(d => d.DeviceId == control.DeviceId);

                                // Can be null if clicked out of monitoring object directly after changing name in textbox.
                                if (value != null)
                                {
                                    value.DeviceName = newName;
                                }
                            }
                            else
                            {
                                // Renames the selection itself so the new name survives the
                                // monitors being cleared and rebuilt.
                                MonitoringSelection.SelectedAxisDevice.DeviceName = newName;
                            }
                        }
                        // The value goes to the control even when it was not a string or the
                        // device was not found.
                        control.OnMonitoredDeviceUpdated(update, updatedValue); // Always pass updated value through regardless of whether IsCollection (isn't necessarily used).
                        break;
                    case MonitoringUpdate.Scope:
                    case MonitoringUpdate.Colour:
                        control.OnMonitoredDeviceUpdated(update, updatedValue);
                        break;
                    default:
                        break;
                }
            }
        }

        public void NoMonitorableDevices(bool noProject)
        {
            // Remove any existing monitors.
            ClearMonitors();
            monitorsFlowPanel.Controls.Add(new NoMonitorsPanel(noProject ? "No open project" : "No Axis Controllers present in project"));
        }

        public void ClearMonitors(bool clearMonitoringSelection = false)
        {
            // Stops monitoring before disposal so no event handler updates a control that is
            // already disposed.
            StopMonitoring();
            if (clearMonitoringSelection)
            {
                MonitoringSelection = null;
            }
            // Removing controls from the panel does not dispose them, which is why each one is
            // disposed below.
            monitorsFlowPanel.Controls.Clear();

            // Dispose of each user control.
            foreach (var monitor in _monitoringControls)
            {
                monitor.Value.GetBaseUserControl?.Dispose();
            }

            _monitoringControls.Clear();
        }

        public bool SaveMonitorParams()
        {
            // PLCopenClient has enough info like the device name and host device address to check save name against for saving window sizes to the correct location.
            // Only need to save the window location for the detailed monitor.
            if (MonitoringSelection != null && !MonitoringSelection.IsCollection && _monitoringControls?.Any() == true)
            {
                _monitoringControls.FirstOrDefault().Value.Save();
                return true;
            }
            return false;
        }

        public void StartMonitoring()
        {
            // Stopping an earlier manager first avoids two managers raising events into the same
            // monitors.
            if (_plcOpenParamManager != null)
            {
                StopMonitoring();
            }

            // All user controls override ToggleMonitoring. For the scope types it allows to toggle the collecting of values, for the current value display and status monitors it's just for updating labels.
            foreach (var monitor in _monitoringControls)
            {
                monitor.Value.ToggleMonitoring(true);
            }

            // Create PLCOpenParamManager to monitor commsState and monitoredValueChanged.
            _plcOpenParamManager = new PLCopenParameterManager(MonitoringSelection);
            IsMonitoring = true;
            // Handlers are attached before checking CommsState, so a change arriving after the
            // check is still reported.
            _plcOpenParamManager.CommsStateChanged += CommsStateChanged;
            _plcOpenParamManager.ParameterManager.MonitoredValueChanged += ParameterManager_MonitoredValueChanged;
            
            // With no comms at start every monitor shows the no comms message and its scopes are
            // disabled.
            if (!_plcOpenParamManager.CommsState)
            {
                UpdateAllMonitors(MonitoringHelper.ParamNoComms, false);
            }
        }

        public void StopMonitoring()
        {
            if (_plcOpenParamManager != null)
            {
                // Handlers are detached before Dispose so no late event reaches a manager that has
                // been released.
                if (_plcOpenParamManager.ParameterManager != null)
                {
                    _plcOpenParamManager.CommsStateChanged -= CommsStateChanged;
                    _plcOpenParamManager.ParameterManager.MonitoredValueChanged -= ParameterManager_MonitoredValueChanged;
                }

                _plcOpenParamManager.Dispose();
                _plcOpenParamManager = null;
            }

            foreach (var monitor in _monitoringControls)
            {
                monitor.Value.ToggleMonitoring(false);
                // Scopes are re-enabled with a reset, so the next start begins with no values left
                // over from the last run.
                ToggleMonitorScopeEnable(monitor.Value, true, true);
            }

            IsMonitoring = false;
        }

        /// <summary>
        /// To be called if target state has changed - i.e. applications changed.
        /// </summary>
        public void RestartMonitoring()
        {
            StopMonitoring();
            StartMonitoring();
        }

        public void RefreshParameterValues(IMonitoredPLCopenDevice device)
        {
            QueueTryReadParams(device);
        }

        /// <summary>
        /// Event handler for CommsState changes. Reports comms errors or tries to read all parameters if everything's back to normal.
        /// </summary>
        private void CommsStateChanged(object sender, EventArgs e)
        {
            // Runs on whatever thread raises the event; UI work below goes through Invoke.
            if (_plcOpenParamManager.CommsState)
            {
                // Re-enable sampling (in case it was turned off for no running app).
                ToggleAllMonitorScopesEnable(true);
                TryReadAllParams();
            }
            else
            {
                // Comms issue - so update all monitors with comms close message.
                UpdateAllMonitors(MonitoringHelper.ParamNoComms, false);
            }
        }

        private void ParameterManager_MonitoredValueChanged(bool parameterOk, ParameterIDAndValueAndDPs parameterInfo)
        {
            // Check device has correct comms state and just in case parameterOk wasn't checked correctly. Just to in case the comms state was changed at just the right time.
            if (parameterOk || _plcOpenParamManager.CommsState)
            {
                // If parameter value wasn't read ok, then try to read param value and see if it was comms or just bad value.
                if (!parameterOk)
                {
                    if (parameterInfo?.ParameterID != null)
                    {
                        T_PARAMETER_ACCESS_STATUS? accessStatus = _plcOpenParamManager.ParameterManager.ReadValue(parameterInfo.ParameterID.Menu, parameterInfo.ParameterID.Parameter)?.ValueAndStatus?.Status;
                    }
                }
                else
                {
                    // Is app status param, then this is used for controlling sampling of the monitoring param sample. Invalid for app status will cause sampling and scope window to lock off until first valid app status, also put message in status window.
                    if (IsApplicationStatusParam(parameterInfo.ParameterID))
                    {
                        // An application status value of 2 is treated as running, the same test
                        // used in TryReadAllParams.
                        uint appStatus = parameterInfo.Value.UINTData;

                        if (appStatus != 2)  // Not running.
                        {
                            UpdateAllMonitors(MonitoringHelper.ParamNoRunningApp, false);
                        }
                        else
                        {
                            // Re-enable sampling (in case it was turned off for no running app).
                            ToggleAllMonitorScopesEnable(true);
                            TryReadAllParams();
                        }
                    }
                    // Values are passed on as signed ints, including the application status value
                    // itself.
                    int val = parameterInfo.Value.INTData;
                    UpdateMonitoringCtrl(parameterInfo.ParameterID.Menu, parameterInfo.ParameterID.Parameter, val);
                }
            }
        }

        private void UpdateMonitoringCtrl(int menu, int param, object paramValue)
        {
            // Parameters for menus with no monitor are dropped.
            if (_monitoringControls.ContainsKey(menu))
            {
                // Cross thread updating
                if (_monitoringControls[menu].GetBaseUserControl.InvokeRequired)
                {
                    // Invoke blocks this thread until the UI thread has applied the update.
                    _monitoringControls[menu].GetBaseUserControl.Invoke(new Action(() => { _monitoringControls[menu].UpdateChildCtrlFromParameter(param, paramValue); }));
                }
                else
                {
                    _monitoringControls[menu].UpdateChildCtrlFromParameter(param, paramValue);
                }
            }
        }

        /// <summary>
        /// Update every single monitor with the provided value. Used for error/warning/info messages.
        /// </summary>
        /// <param name="param">The parameter used for updating (currently only ParamNoRunningApp & ParamNoComms used).</param>
        /// <param name="enableScopes">Whether or not to enable scope sampling.</param>
        private void UpdateAllMonitors(int param, bool enableScopes, int value = 0)
        {
            foreach (var monitor in _monitoringControls)
            {
                // Each message is sent as a parameter number with a value of 0, so every monitor
                // shows the same state.
                UpdateMonitoringCtrl(monitor.Key, param, value);
                ToggleMonitorScopeEnable(monitor.Value, enableScopes);
            }
        }

        private void ToggleMonitorScopeEnable(IDeviceMonitorControl monitor, bool enable, bool reset = false)
        {
            // Cross thread updating
            if (monitor.GetBaseUserControl.InvokeRequired)
            {
                monitor.GetBaseUserControl.Invoke(new Action(() => { monitor.ToggleScopesEnabled(enable, reset); }));
            }
            else
            {
                monitor.ToggleScopesEnabled(enable, reset);
            }
        }

        private void ToggleAllMonitorScopesEnable(bool enable)
        {
            foreach (var monitor in _monitoringControls)
            {
                ToggleMonitorScopeEnable(monitor.Value, enable);
            }
        }

        private void ReadQueue()
        {
            bool run = true;
            while (run)
            {
                // Blocks while Reset is in effect; the thread ends when it wakes and finds the
                // queue empty.
                _mre.WaitOne();

                int next = 0;
                bool hasNext;
                lock (_paramReadQueue)
                {
                    hasNext = _paramReadQueue.Any();
                    if (hasNext)
                    {
                        next = _paramReadQueue[0];
                    }
                }

                if (hasNext)
                {
                    // While a read is already running nothing is removed, so the loop checks again
                    // until the flag clears.
                    if (!_parameterRead)
                    {
                        TryReadAllParams(next);
                        lock (_paramReadQueue)
                        {
                            _paramReadQueue.Remove(next);
                        }
                    }
                }

                else
                {
                    run = false;
                }
            }
        }

        private void QueueTryReadParams(IMonitoredPLCopenDevice monitoredDevice = null)
        {
            // Null device means read every menu, shown as -1.
            int menu = monitoredDevice?.MenuNumber ?? -1;

            lock (_paramReadQueue)
            {
                //If a queue exists
                if (_paramReadQueue.Any())
                {
                    //If a read of all menus, or of this menu, is already queued, then don't queue the latest request
                    if (_paramReadQueue.Contains(-1) || (menu >= 0 && _paramReadQueue.Contains(menu)))
                    {
                        return;
                    }
                }

                //If there is already a queue thread running, pause the execution of any processes
                if (_requestQueue.IsAlive)
                {
                    _mre.Reset();
                }

                //If we are reading all menus then clear the current queue, because every parameter will be read.
                if (menu == -1)
                {
                    // A read of all menus covers every single-menu request, so these are dropped.
                    _paramReadQueue.Clear();
                }
                //Add to the queue
                _paramReadQueue.Add(menu);

                //If the queue thread isn't running, then start it
                if (!_requestQueue.IsAlive)
                {
                    // Only a thread that has finished or been aborted is replaced; an unstarted thread
                    // is started as it is.
                    if (_requestQueue.ThreadState == ThreadState.Stopped || _requestQueue.ThreadState == ThreadState.Aborted)
                    {
                        _requestQueue = new Thread(ReadQueue);
                    }
                    _requestQueue.Start();
                }

                //Restart the queue thread.
                _mre.Set();
            }
        }

        /// <summary>
        /// A value of -1 reads every parameter; any other value reads only that menu.
        /// </summary>
        private void TryReadAllParams(int menu = -1)
        {
            // If already reading all parameters return.
            if (_parameterRead)
            {
                // A request made during a read is not repeated later; it is simply skipped.
                return;
            }

            try
            {
                _parameterRead = true;

                IPLCopenParameterManager manager = _plcOpenParamManager;
                if (manager?.ParameterManager == null)
                {
                    return;
                }

                // Check app running status before reading everything else.
                ParameterValueAndStatus appRun = manager.ParameterManager?.ReadValue(MonitoringHelper.AppStatusParam.MenuNumber, MonitoringHelper.AppStatusParam.Parameter)?.ValueAndStatus;
                // A missing or failed status read does not block the parameter read; only a status
                // other than 2 does.
                if (appRun != null)
                {
                    if (appRun.OK)
                    {
                        uint val = appRun.Value.UINTData;

                        // Not running.
                        if (val != 2)  
                        {
                            UpdateAllMonitors(MonitoringHelper.ParamNoRunningApp, false);
                            // Returning here still clears the flag in the finally block.
                            return;
                        }
                    }
                }

                IEnumerable<IPLCopenParameter> parametersToRead;

                if (menu == -1)
                {
                    parametersToRead = manager.Parameters;
                }
                else
                {
                    parametersToRead = manager.Parameters.Where(p => p.MenuNumber == menu);
                }

                foreach (IPLCopenParameter param in parametersToRead)
                {
                    try
                    {
                        ParameterValueAndStatus paraVal = manager.ParameterManager?.ReadValue(param.MenuNumber, param.Parameter)?.ValueAndStatus;
                        if (paraVal != null)
                        {
                            if (paraVal.OK)
                            {
                                int val = paraVal.Value.INTData;
                                UpdateMonitoringCtrl(param.MenuNumber, param.Parameter, val);
                            }
                        }
                    }
                    catch
                    {
                        // Error reading parameter (may be unmounted parameter or device).
                        return;
                    }
                }
            }
            finally
            {
                // Cleared in finally so an early return or exception never leaves reads blocked
                // for good.
                _parameterRead = false;
            }
        }

        private bool IsApplicationStatusParam(ParameterID param)
        {
            return param.Menu == MonitoringHelper.AppStatusParam.MenuNumber && param.Parameter == MonitoringHelper.AppStatusParam.Parameter;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Layout is suspended so resizing many children causes one layout pass instead of one
            // for each.
            monitorsFlowPanel.SuspendLayout();
            foreach (Control device in monitorsFlowPanel.Controls)
            {
                if (device is BaseMonitorControl || device is NoMonitorsPanel)
                {
                    // Children track the panel width because the flow panel does not stretch
                    // children in a top-down flow.
                    device.Width = monitorsFlowPanel.ClientSize.Width;
                }
            }
            monitorsFlowPanel.ResumeLayout();
        }
    }
}

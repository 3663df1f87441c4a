/*
 * Shows a dockable panel where the user picks a device from the primary project and watches live
 * PLCopen axis monitors for it in a MonitorItemsContainer. Object-manager, project-switch,
 * command, download and axis-controller events all lead to RefreshDevices, which rebuilds
 * _monitorableProjectDevices and the combo box. A change of combo text then resolves
 * _selectedMCiHost and calls RefreshMonitors, which picks a full rebuild or a name-only update.
 * Monitoring starts and stops only through ToggleMonitoring, which starts only while the view is
 * visible, so visibility, downloads and project switches pause and resume it. Every event
 * subscribed in the constructor is removed again on Disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.ElreVia.DralaTia;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.Properties;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using _3S.ElreVia.Core;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor
{
    /// <summary>
    /// Tool-window view that lists monitorable devices of the primary project in a drop-down and
    /// drives a MonitorItemsContainer for the chosen one, reacting to project, object, download and
    /// axis-controller events raised by the environment.
    /// </summary>
    [TypeGuid("{010BB7FB-C6ED-437A-B5C6-44BF41D3F4BB}")]
    public class PLCopenAxisMonitorView : UserControl, IPLCopenAxisMonitorView, IView, INotifyOnVisibilityChanged
    {
        private const string NoDevicesLabel = "No monitorable devices in project";
        private const string AutoMonitoringOffMessage = "PLCOpen Monitoring has been deactivated due to a change in the active project. Turn back on once changes done to resume monitoring.";

        /// <summary>
        /// Last visibility reported through OnVisibilityChanged; ToggleMonitoring will not start
        /// monitoring while this is false, and it is passed as the start flag to RefreshMonitors.
        /// </summary>
        private bool _isVisible;
        /// <summary>
        /// Set only when an application download targets the selected host, so that a later
        /// DownloadCancelled restarts monitoring only for a download this view itself paused.
        /// </summary>
        private bool _isAppDownload;

        /// <summary>
        /// Every device found by the last GetMonitorableProjectDevices call, including axes; axes
        /// are kept here for lookups but never added to the combo box.
        /// </summary>
        private List<MonitorableProjectDevice> _monitorableProjectDevices;
        /// <summary>
        /// Device whose application and monitors belong to the current selection: the selected
        /// device itself for a GenericMCiDevice, otherwise the device above it; null when nothing
        /// is selected.
        /// </summary>
        private IDeviceObject _selectedMCiHost;

        /// <summary>
        /// Becomes true in the Load handler, after the first device refresh; ActivateMonitoring
        /// does nothing before that point.
        /// </summary>
        private bool _isLoaded;

        private IContainer components;
        private Panel deviceSelectionPanel;
        private ComboBox comboBoxDevices;
        private ElementHost MonitorsElementHost;
        private MonitorItemsContainer monitorItemsContainer;

        private IObjectManager22 ObjMgr => APEnvironment.ObjectMgr;

        public PLCopenAxisMonitorView()
        {
            _monitorableProjectDevices = new List<MonitorableProjectDevice>();

            InitializeComponent();
            ShowNoMonitorableDevices();

            // These subscriptions go to environment-wide managers, so
            // PLCopenAxisMonitorView_Disposed must remove every one of them or the managers keep
            // calling into a disposed control.
            ObjMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            ObjMgr.ObjectModified += ObjectMgr_ObjectModified;
            ObjMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;

            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += Projects_BeforePrimaryProjectSwitched;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;

            APEnvironment.CommandManager.CommandExecuting += CommandManager_CommandExecuting;

            APEnvironment.OnlineMgr.BeforeApplicationDownload += OnlineMgr_BeforeApplicationDownload;
            APEnvironment.OnlineMgr.AfterApplicationDownload += OnlineMgr_AfterApplicationDownload;

            APEnvironment.OperationManager.DownloadCancelled += OperationManager_DownloadCancelled;

            APEnvironment.RemoteAxisControllerManager.ControllerAutoEnableChange += RemoteAxisControllerManager_ControllerAutoEnableChange;

            this.Disposed += PLCopenAxisMonitorView_Disposed;
        }

        private void CommandManager_CommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            // Monitor parameters are saved before any command listed in
            // MonitoringHelper.SaveRequiredCommands runs, and only while a primary project is
            // open.
            if (APEnvironment.PrimaryProject != null && MonitoringHelper.SaveRequiredCommands.Contains(e.CommandGuid))
            {
                TrySaveMonitoringParams();
            }
        }

        private void RemoteAxisControllerManager_ControllerAutoEnableChange(object sender, AxisControllerAutoEnableEventArgs e)
        {
            // Every device below the connector whose auto-enable state changed is checked against
            // the listed devices to decide whether the list is out of date.
            IEnumerable<IDeviceObject> allDevices = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(e.ConnectorId);

            bool refreshDevices = false;

            IEnumerable<IDeviceObject> enabled = allDevices.Where(a => a.Disable == false);
            IEnumerable<IDeviceObject> disabled = allDevices.Where(a => a.Disable == true);

            // A refresh is needed when an enabled device is missing from the list, or when all
            // enabled ones are listed but a disabled one is still listed. Example: enabled {A, B},
            // listed {A} gives a refresh; enabled {A}, disabled {C}, listed {A, C} also gives a
            // refresh.
            if (enabled.All(ea => _monitorableProjectDevices.Any(md => md.DeviceId == ea.MetaObject.ObjectGuid)))
            {
                if (disabled.Any(da => _monitorableProjectDevices.Any(md => md.DeviceId == da.MetaObject.ObjectGuid)))
                {
                    refreshDevices = true;
                }
            }
            else
            {
                refreshDevices = true;
            }

            if (refreshDevices)
            {
                if (comboBoxDevices.SelectedItem is MonitorableProjectDevice selectedItem)
                {
                    bool isPreviousDeviceDisabled = false;

                    // Only a disable can remove the selected entry; in that case the selection is
                    // dropped so RefreshDevices falls back to the first item, otherwise the
                    // current selection is kept.
                    if (e.Enabled == false)
                    {
                        Guid id = selectedItem.DeviceId;

                        isPreviousDeviceDisabled = IsDisabledDeviceSelected(e, id);

                        // For a GenericMCiDevice the event may name its axis controller rather
                        // than the host, so the first axis controller below the host is checked as
                        // well.
                        if (selectedItem.DeviceType == MonitoredPLCopenDeviceType.GenericMCiDevice && isPreviousDeviceDisabled == false)
                        {
                            IEnumerable<IDeviceObject> enabledDevices = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(id);
                            Guid connectedId = enabledDevices?.FirstOrDefault(d => MonitoringHelper.IsAxisController(d.DeviceIdentification))?.MetaObject.ObjectGuid ?? Guid.Empty;

                            if (connectedId != Guid.Empty)
                            {
                                isPreviousDeviceDisabled = IsDisabledDeviceSelected(e, connectedId);
                            }
                        }
                    }

                    if (isPreviousDeviceDisabled)
                    {
                        RefreshDevices();
                    }
                    else
                    {
                        RefreshDevices(selectedItem.DeviceId);
                    }
                }
                else
                {
                    RefreshDevices();
                }
            }
        }

        private void OperationManager_DownloadCancelled(object sender, EventArgs e)
        {
            // Only resumes monitoring that OnlineMgr_BeforeApplicationDownload paused; a cancelled
            // download of an unrelated application leaves the flag false and does nothing.
            if (_isAppDownload)
            {
                _isAppDownload = false;
                ToggleMonitoring(true);
            }
        }

        private void OnlineMgr_AfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            // The download must be of the application object found below the selected host;
            // downloads to other applications do not touch monitoring.
            if (_selectedMCiHost != null && e.GuidObject == _selectedMCiHost.MetaObject.ObjectGuid.FindObjectIdBelow<ICTApplication>())
            {
                _isAppDownload = false;
                ToggleMonitoring(true);
            }
        }

        private void OnlineMgr_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            // Monitoring of the selected host is stopped for the duration of a download to its own
            // application and resumed by the after-download or cancel handler.
            if (_selectedMCiHost != null && e.ObjectGuid == _selectedMCiHost.MetaObject.ObjectGuid.FindObjectIdBelow<ICTApplication>())
            {
                _isAppDownload = true;
                ToggleMonitoring(false);
            }
        }

        private void Projects_BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Monitoring is stopped before the old project goes away; with no old project there is
            // nothing running to stop.
            if (oldProject != null)
            {
                ToggleMonitoring(false);
            }
        }

        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Closing the project leaves no devices, so the combo box is emptied and the
            // placeholder shown; opening one clears the old monitors, rebuilds the list and
            // restarts monitoring if the container can monitor.
            if (newProject == null)
            {
                comboBoxDevices.Items.Clear();
                ResetDevicesComboBox();
                ShowNoMonitorableDevices();
            }
            else
            {
                monitorItemsContainer.ClearMonitors(true);
                RefreshDevices();

                if (monitorItemsContainer.CanMonitor)
                {
                    ToggleMonitoring(true);
                }
            }
        }

        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (MonitoringHelper.IsMonitorableObject(e.MetaObject))
            {
                //Refresh in case the removed device was the host or the AxisGroup is viable in the same project
                MonitorableProjectDevice selectedDevice = comboBoxDevices.SelectedItem as MonitorableProjectDevice;

                // The selection is kept unless the removed object is the selected device itself,
                // in which case RefreshDevices falls back to the first remaining item.
                if (selectedDevice != null && selectedDevice.DeviceId != e.MetaObject.ObjectGuid)
                {
                    RefreshDevices(selectedDevice.DeviceId);
                }
                else
                {
                    RefreshDevices();
                }
            }
        }

        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Modifications raised while the project is still loading are ignored; the Load
            // handler or project-switch handler builds the list once loading is done.
            if (ObjMgr.IsLoadProjectFinished(APEnvironment.PrimaryProjectHandle, out _) == false)
                return;

            // The null check on MonitoringSelection also protects CheckUpdateUserValues, which
            // reads that selection without checking it.
            if (monitorItemsContainer.MonitoringSelection != null && MonitoringHelper.IsMonitorableObject(e.ObjectGuid, e.ProjectHandle, out IDeviceObject modifiedDevice))
            {
                bool refreshDevices = false;
                bool isMonitoredDevice = false;

                MonitorableProjectDevice listedDevice = _monitorableProjectDevices.FirstOrDefault(md => md.DeviceId == e.ObjectGuid);

                // For a listed device, isMonitoredDevice holds whether it is now disabled; a
                // refresh is needed if it was disabled or renamed. An unlisted device needs a
                // refresh only if it is enabled.
                if (listedDevice != null)
                {
                    isMonitoredDevice = modifiedDevice.Disable;
                    refreshDevices = isMonitoredDevice || listedDevice.DeviceName != modifiedDevice.MetaObject.Name;
                }
                else
                {
                    refreshDevices = modifiedDevice.Disable == false;
                }

                // User units and decimal places are checked on every monitorable modification,
                // whether or not the device list itself is rebuilt.
                CheckUpdateUserValues(modifiedDevice);

                if (refreshDevices)
                {
                    if (isMonitoredDevice)
                    {
                        // When the disabled device is the selected one, its selection cannot
                        // survive the refresh, so the first remaining item is chosen instead.
                        if ((comboBoxDevices.SelectedItem as MonitorableProjectDevice)?.DeviceId == e.ObjectGuid)
                        {
                            RefreshDevices();
                        }
                        else
                        {
                            RefreshDevices((comboBoxDevices.SelectedItem as MonitorableProjectDevice)?.DeviceId);
                        }
                    }
                    else
                    {
                        RefreshDevices((comboBoxDevices.SelectedItem as MonitorableProjectDevice)?.DeviceId);
                    }
                }
            }
        }

        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (ObjMgr.IsLoadProjectFinished(APEnvironment.PrimaryProjectHandle, out _) == false)
                return;

            if (MonitoringHelper.IsMonitorableObject(e.ObjectGuid, e.ProjectHandle, out _))
            {
                // Devices already in the list need no refresh; otherwise the list is rebuilt while
                // keeping the current selection.
                if (_monitorableProjectDevices.Any(md => md.DeviceId == e.ObjectGuid))
                {
                    return;
                }
                else
                {
                    RefreshDevices((comboBoxDevices.SelectedItem as MonitorableProjectDevice)?.DeviceId);
                }
            }
        }

        public Control Control => this;

        public Control[] Panes => new Control[] { this };

        public string Caption => Resources.PLCopenAxisMonitorName;

        public string Description => Resources.PLCopenAxisMonitorDescription;

        public Icon SmallIcon => Resources.AxisMonitoringIcon;

        public Icon LargeIcon => SmallIcon;

        public DockingPosition DefaultDockingPosition => DockingPosition.Left;

        public DockingPosition PossibleDockingPositions => DockingPosition.NotDockable | DockingPosition.Left | DockingPosition.Right | DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Floating;

        /// <summary>
        /// Method is implemented because it is a requirement of ElreVia for standard commands to be handled within the view.
        /// Method return false at all times to disable all standard commands.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Returning false for every command guid means ExecuteStandardCommand is never reached
            // with a real command.
            return false;
        }
        public void EnableVisibilityChangeNotification()
        { }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            return;
        }

        public void OnVisibilityChanged(bool bVisible)
        {
            // Monitoring follows visibility: it starts when the view is shown and stops when it is
            // hidden, in both cases only if the container reports it can monitor.
            _isVisible = bVisible;

            if (_isVisible)
            {
                if (monitorItemsContainer.CanMonitor && monitorItemsContainer.IsMonitoring == false)
                {
                    ToggleMonitoring(true);
                }
            }
            else
            {
                if (monitorItemsContainer.CanMonitor && monitorItemsContainer.IsMonitoring == true)
                {
                    ToggleMonitoring(false);
                }
            }
        }

        /// <summary>
        /// This method is called when selecting a device in project explorer and allows us to change the dropdown box selection for the user.
        /// </summary>
        public void ChangeSelectedDevice(Guid deviceId)
        {
            // Only devices in _monitorableProjectDevices are matched; an id not found leaves the
            // drop-down as it is.
            MonitorableProjectDevice previousRequest = _monitorableProjectDevices.FirstOrDefault(md => md.DeviceId == deviceId);

            if (previousRequest != null)
            {
                comboBoxDevices.SelectedItem = previousRequest;
            }
        }

        public void ActivateMonitoring()
        {
            // Needs the Load handler to have run and a host to be selected, and skips the call
            // when monitoring is already running.
            if (_isLoaded && _selectedMCiHost != null && monitorItemsContainer.IsMonitoring == false)
            {
                ToggleMonitoring(true);
            }
        }

        private void CheckUpdateUserValues(IDeviceObject monitoredDevice)
        {
            if (monitoredDevice == null)
            {
                return;
            }

            Guid deviceID = monitoredDevice.MetaObject.ObjectGuid;
            List<IMonitoredPLCopenDevice> monitoredDevices;

            // A single-device selection is wrapped in a one-item list so the lookup below handles
            // both single and collection selections the same way.
            if (monitorItemsContainer.MonitoringSelection.IsCollection == false)
            {
                monitoredDevices = new List<IMonitoredPLCopenDevice>();
                monitoredDevices.Add(monitorItemsContainer.MonitoringSelection.SelectedAxisDevice);
            }
            else
            {
                monitoredDevices = monitorItemsContainer.MonitoringSelection.MonitoredPLCopenDevices;
            }

            IMonitoredPLCopenDevice device = monitoredDevices.FirstOrDefault(md => md.DeviceId == deviceID);

            if (device != null)
            {
                // Both parameters are read from the host as strings and compared with the values
                // the monitors currently show.
                string decimalPlaces = MonitoringHelper.GetHostParameterValue(monitoredDevice, 450000002L);
                string userUnits = MonitoringHelper.GetHostParameterValue(monitoredDevice, 450000000L);

                if (monitorItemsContainer.MonitoringSelection != null)
                {
                    // Decimal places change only when the text differs and parses as a short.
                    // Example: stored 2 and parameter "3" gives 3 and a monitor update; a
                    // non-numeric parameter keeps the stored value.
                    if (decimalPlaces != device.UserValues.DecimalPlaces.ToString() && short.TryParse(decimalPlaces, out short decimalPlacesVal))
                    {
                        device.UserValues.DecimalPlaces = decimalPlacesVal;
                        monitorItemsContainer.UpdateMonitorsProperty(MonitoringUpdate.DecimalPlaces, deviceID, decimalPlacesVal);
                    }

                    if (userUnits != device.UserValues.UserUnits)
                    {
                        device.UserValues.UserUnits = userUnits;
                        monitorItemsContainer.UpdateMonitorsProperty(MonitoringUpdate.UserUnits, deviceID, userUnits);
                    }
                }
            }

            // Runs even when the modified device is not in the current selection.
            monitorItemsContainer.CheckApplicationLimitsForMotionManager();
        }

        /// <summary>
        /// For use when a device is disabled as compare will see the disabled object not the one listed in the selected device.
        /// </summary>
        private bool IsDisabledDeviceSelected(AxisControllerAutoEnableEventArgs eventArgs, Guid selectedItemId)
        {
            // True when the event's single modified id is set and is not the given id, or when the
            // event's id collection contains the given id.
            return (eventArgs.ModifiedDeviceId != Guid.Empty && selectedItemId != eventArgs.ModifiedDeviceId)
                || (eventArgs.ModifiedDevicesIdCollection != null && eventArgs.ModifiedDevicesIdCollection.Contains(selectedItemId));
        }

        #region Device
        /// <summary>
        /// Method refreshes the list of axes/groups found within the equipment instances of the primary project.
        /// </summary>
        private void RefreshDevices()
        {
            // Passing null means no selection is preferred, so the first combo entry is chosen.
            RefreshDevices(null);
        }

        private void RefreshDevices(Guid? selectedDevice)
        {
            // The list is rebuilt from the project on every call rather than patched, so added,
            // removed, renamed or disabled devices are all picked up the same way.
            _monitorableProjectDevices = GetMonitorableProjectDevices();
            comboBoxDevices.Items.Clear();

            if (_monitorableProjectDevices.Count() > 0)
            {
                // Entries are offered only when the project has at least one axis, and then only
                // the non-axis devices are listed; axes remain in _monitorableProjectDevices for
                // lookups.
                if (_monitorableProjectDevices.Any(d => d.DeviceType == MonitoredPLCopenDeviceType.Axis))
                {
                    comboBoxDevices.Enabled = true;
                    comboBoxDevices.Items.AddRange(_monitorableProjectDevices.Where(md => md.DeviceType != MonitoredPLCopenDeviceType.Axis).ToArray());

                    MonitorableProjectDevice selectedProjectDevice = selectedDevice.HasValue
                        ? _monitorableProjectDevices.FirstOrDefault(md => md.DeviceId == selectedDevice)
                        : null;

                    // Setting SelectedItem changes the combo text, which is how
                    // comboBoxDevices_TextChanged picks up the new selection and refreshes the
                    // monitors.
                    comboBoxDevices.SelectedItem = selectedProjectDevice != null ? selectedProjectDevice : comboBoxDevices.Items[0];
                    return;
                }
            }

            ResetDevicesComboBox();
            // The handler is called directly because, with no item selected, it takes its
            // no-device branch: it stops monitoring, clears _selectedMCiHost and shows the
            // placeholder.
            comboBoxDevices_TextChanged(this, null); //show no monitorables text
            return;
        }

        private void ResetDevicesComboBox()
        {
            // Disabling the combo and resetting its text leaves an empty, inactive drop-down until
            // devices appear again.
            comboBoxDevices.Enabled = false;
            comboBoxDevices.ResetText();
            comboBoxDevices.Refresh();
        }
        #endregion

        /// <summary>
        /// Method when devices are added to the monitors collection and the collection is set to the ui.
        /// </summary>
        private void RefreshMonitors(bool startMonitoring)
        {
            MonitorableProjectDevice selectedMCiHost = comboBoxDevices.SelectedItem as MonitorableProjectDevice;

            // Both the resolved host and the combo selection are required; with either one missing
            // the monitors are left untouched.
            if (_selectedMCiHost != null && selectedMCiHost != null)
            {
                IMonitoringSelection newSelection = null;
                // Refresh is the "nothing to do" value: unless a name change or mismatch is found,
                // the container keeps its current monitors.
                MonitoringUpdate monitoringUpdate = MonitoringUpdate.Refresh;
                Guid nameUpdateDevice = Guid.Empty;
                string updatedName = String.Empty;

                switch (selectedMCiHost.DeviceType)
                {
                    case MonitoredPLCopenDeviceType.GenericMCiDevice:
                        // A GenericMCiDevice selection covers the whole host; if it matches the
                        // current one, each current device is paired by id with its new
                        // counterpart and the first rename found turns this into a name-only
                        // update.
                        newSelection = new MonitoringSelection(_selectedMCiHost);

                        if (newSelection.Matches(monitorItemsContainer.MonitoringSelection))
                        {
                            if (monitorItemsContainer.MonitoringSelection.MonitoredPLCopenDevices != null
                                && newSelection.MonitoredPLCopenDevices != null)
                            {
                                foreach (IMonitoredPLCopenDevice monDevice in monitorItemsContainer.MonitoringSelection.MonitoredPLCopenDevices)
                                {
                                    IMonitoredPLCopenDevice newDevice = newSelection.MonitoredPLCopenDevices.FirstOrDefault(d => d.DeviceId == monDevice.DeviceId);

                                    if (MonitoringHelper.NameUpdateRequired(monDevice, newDevice, out nameUpdateDevice, out updatedName))
                                    {
                                        monitoringUpdate = MonitoringUpdate.Name;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            monitoringUpdate = MonitoringUpdate.Full;
                        }
                        break;

                    // Unknown devices produce no selection, so the container is left as it is.
                    case MonitoredPLCopenDeviceType.Unknown:
                        break;

                    default:
                        // Axis controllers and axis groups are selected by host plus their own id;
                        // a matching selection can still need a name-only update for the selected
                        // axis device.
                        newSelection = new MonitoringSelection(_selectedMCiHost, selectedMCiHost.DeviceId);

                        if (newSelection.Matches(monitorItemsContainer.MonitoringSelection))
                        {
                            if (MonitoringHelper.NameUpdateRequired(newSelection?.SelectedAxisDevice,
                                monitorItemsContainer.MonitoringSelection?.SelectedAxisDevice, out nameUpdateDevice, out updatedName))
                            {
                                monitoringUpdate = MonitoringUpdate.Name;
                            }
                        }
                        else
                        {
                            monitoringUpdate = MonitoringUpdate.Full;
                        }
                        break;
                }

                if (newSelection != null && monitoringUpdate != MonitoringUpdate.Refresh)
                {
                    if (monitoringUpdate == MonitoringUpdate.Full)
                    {
                        // A full update replaces the container's selection; startMonitoring comes
                        // from the caller, which passes the current visibility.
                        monitorItemsContainer.UpdateMonitorsFull(startMonitoring, newSelection);
                    }
                    else
                    {
                        // A name-only update starts monitoring first if it is stopped, and then
                        // renames the affected monitors.
                        if (monitorItemsContainer.IsMonitoring == false)
                        {
                            ToggleMonitoring(true);
                        }

                        monitorItemsContainer.UpdateMonitorsProperty(monitoringUpdate, nameUpdateDevice, updatedName);
                    }
                }
            }
        }

        #region User Control

        private void PLCopenAxisMonitorView_Load(object sender, EventArgs e)
        {
            // The list is built before _isLoaded is set, and ActivateMonitoring runs last so that
            // it sees the host the list selection resolved.
            RefreshDevices();
            _isLoaded = true;
            ActivateMonitoring();
        }

        private List<MonitorableProjectDevice> GetMonitorableProjectDevices()
        {
            List<MonitorableProjectDevice> projectDevices = new List<MonitorableProjectDevice>();

            // Only device objects passing IsMciGreaterThan1Point6 are considered as hosts; each
            // contributes its sub-devices only when at least one of them is a monitorable axis
            // device.
            IEnumerable<IDeviceObject> monitorableDevices = ProjectHelper.FindAllObjects<IDeviceObject>().Where(d => d.IsMciGreaterThan1Point6());

            foreach (IDeviceObject monitorableDevice in monitorableDevices)
            {
                List<IDeviceObject> subDevices = MonitoringHelper.GetMonitorableSubDevices(monitorableDevice, true, false);

                if (subDevices.Any(d => MonitoringHelper.IsMonitorableAxisDevice(d.DeviceIdentification)))
                {
                    foreach (IDeviceObject subDevice in subDevices)
                    {
                        MonitoredPLCopenDeviceType deviceType = GetPLCopenDeviceType(subDevice.DeviceIdentification);
                        string axisControllerName = null;

                        // A GenericMCiDevice entry is labelled with the name of the first axis
                        // controller among the same host's sub-devices, or null when there is
                        // none.
                        if (deviceType == MonitoredPLCopenDeviceType.GenericMCiDevice)
                        {
                            axisControllerName = subDevices.FirstOrDefault(d => MonitoringHelper.IsAxisController(d.DeviceIdentification))?.MetaObject.Name;
                        }

                        projectDevices.Add(new MonitorableProjectDevice(subDevice.MetaObject.Name, subDevice.MetaObject.ObjectGuid, deviceType, axisControllerName));
                    }
                }
            }

            return projectDevices;
        }

        private void TrySaveMonitoringParams()
        {
            try
            {
                // Any exception from saving is discarded so that the command that triggered the
                // save still runs.
                monitorItemsContainer?.SaveMonitorParams();
            }
            catch (Exception) { }
        }

        private void ShowNoMonitorableDevices()
        {
            // The container gets whether no primary project is open at all (handle -1), as opposed
            // to an open project with no monitorable devices.
            monitorItemsContainer.NoMonitorableDevices(APEnvironment.PrimaryProjectHandle == -1);
        }

        #endregion User Control

        #region Event Handlers

        private void comboBoxDevices_TextChanged(object sender, EventArgs e)
        {
            // An empty id means nothing is selected, which is the state RefreshDevices leaves
            // after clearing the items with no devices to add.
            Guid selectedDevice = (comboBoxDevices.SelectedItem as MonitorableProjectDevice)?.DeviceId ?? Guid.Empty;

            if (selectedDevice != Guid.Empty)
            {
                MonitoredPLCopenDeviceType selectedDeviceType = (comboBoxDevices.SelectedItem as MonitorableProjectDevice).DeviceType;

                switch (selectedDeviceType)
                {
                    case MonitoredPLCopenDeviceType.GenericMCiDevice:
                        // The host is the selected device for a GenericMCiDevice and the device
                        // object above it for other types; for Unknown the previous host is kept.
                        _selectedMCiHost = selectedDevice.FindObject<IDeviceObject>();
                        break;

                    case MonitoredPLCopenDeviceType.Unknown:
                        break;

                    default:
                        _selectedMCiHost = selectedDevice.FindObjectAbove<IDeviceObject>();
                        break;
                }
                RefreshMonitors(_isVisible);
            }
            else
            {
                // With no selection, running monitors are stopped before the host is cleared and
                // the placeholder is shown.
                if (monitorItemsContainer.IsMonitoring == true)
                {
                    ToggleMonitoring(false);
                }
                _selectedMCiHost = null;
                ShowNoMonitorableDevices();
            }
        }

        private void PLCopenAxisMonitorView_Disposed(object sender, EventArgs e)
        {
            // Mirrors each subscription made in the constructor, one for one.
            ObjMgr.ObjectAdded -= ObjectMgr_ObjectAdded;
            ObjMgr.ObjectModified -= ObjectMgr_ObjectModified;
            ObjMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;

            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched -= Projects_BeforePrimaryProjectSwitched;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= Projects_PrimaryProjectSwitched;

            APEnvironment.CommandManager.CommandExecuting -= CommandManager_CommandExecuting;

            APEnvironment.OnlineMgr.BeforeApplicationDownload -= OnlineMgr_BeforeApplicationDownload;
            APEnvironment.OnlineMgr.AfterApplicationDownload -= OnlineMgr_AfterApplicationDownload;

            APEnvironment.OperationManager.DownloadCancelled -= OperationManager_DownloadCancelled;

            APEnvironment.RemoteAxisControllerManager.ControllerAutoEnableChange -= RemoteAxisControllerManager_ControllerAutoEnableChange;
        }
        #endregion Event Handlers

        #region Helper Methods

        private MonitoredPLCopenDeviceType GetPLCopenDeviceType(IDeviceIdentification ident)
        {
            switch (ident.Type)
            {
                // Maps the identification type codes to monitor device types; any other type
                // counts as a GenericMCiDevice when it passes the same MCi check used to find
                // hosts, and as Unknown otherwise.
                case 45000: return MonitoredPLCopenDeviceType.AxisController;
                case 45003: return MonitoredPLCopenDeviceType.AxisGroup;
                case 45004: return MonitoredPLCopenDeviceType.Axis;
                default: return ident.IsMciGreaterThan1Point6() ? MonitoredPLCopenDeviceType.GenericMCiDevice : MonitoredPLCopenDeviceType.Unknown;
            }
        }

        private void ToggleMonitoring(bool start)
        {
            if (monitorItemsContainer != null)
            {
                // Starting needs both the request and visibility; a start request while hidden
                // stops monitoring instead, so hidden views never monitor.
                if (start && _isVisible)
                {
                    monitorItemsContainer.StartMonitoring();
                }
                else
                {
                    monitorItemsContainer.StopMonitoring();
                }
            }
        }

        private void onOffSwitch_ToggleChanged(object sender, ToggleChangedEventArgs e)
        {
            // Forwards the switch state to ToggleMonitoring, so switching on while the view is
            // hidden still leaves monitoring stopped.
            ToggleMonitoring(e.IsOn);
        }
        #endregion Helper Methods

        protected override void Dispose(bool disposing)
        {
            // Frees the designer container, if one was assigned, before the base class disposes
            // the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls and wires the combo box's TextChanged and the control's Load
        /// event; the device panel is added after the container, so with both docked at the top it
        /// is laid out first and sits above the monitors, as their locations show.
        /// </summary>
        private void InitializeComponent()
        {
            this.deviceSelectionPanel = new Panel();
            this.comboBoxDevices = new ComboBox();
            this.MonitorsElementHost = new ElementHost();
            this.monitorItemsContainer = new MonitorItemsContainer();
            this.deviceSelectionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // deviceSelectionPanel
            // 
            this.deviceSelectionPanel.AutoSize = true;
            this.deviceSelectionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.deviceSelectionPanel.BackColor = Color.Transparent;
            this.deviceSelectionPanel.BorderStyle = BorderStyle.FixedSingle;
            this.deviceSelectionPanel.Controls.Add(this.comboBoxDevices);
            this.deviceSelectionPanel.Dock = DockStyle.Top;
            this.deviceSelectionPanel.Location = new Point(0, 0);
            this.deviceSelectionPanel.MinimumSize = new Size(210, 22);
            this.deviceSelectionPanel.Name = "deviceSelectionPanel";
            this.deviceSelectionPanel.Size = new Size(210, 23);
            this.deviceSelectionPanel.TabIndex = 1;
            // 
            // comboBoxDevices
            // 
            this.comboBoxDevices.BackColor = SystemColors.Window;
            this.comboBoxDevices.Dock = DockStyle.Top;
            this.comboBoxDevices.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDevices.FlatStyle = FlatStyle.System;
            this.comboBoxDevices.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxDevices.FormattingEnabled = true;
            this.comboBoxDevices.Location = new Point(0, 0);
            this.comboBoxDevices.Name = "comboBoxDevices";
            this.comboBoxDevices.Size = new Size(208, 21);
            this.comboBoxDevices.TabIndex = 1;
            this.comboBoxDevices.TextChanged += new EventHandler(this.comboBoxDevices_TextChanged);
            // 
            // MonitorsElementHost
            // 
            this.MonitorsElementHost.AutoSize = true;
            this.MonitorsElementHost.BackColor = Color.Transparent;
            this.MonitorsElementHost.Location = new Point(3, 72);
            this.MonitorsElementHost.Name = "MonitorsElementHost";
            this.MonitorsElementHost.Size = new Size(1, 1);
            this.MonitorsElementHost.TabIndex = 2;
            this.MonitorsElementHost.Text = "monitorViewElementHost";
            this.MonitorsElementHost.Child = null;
            // 
            // monitorItemsContainer
            // 
            this.monitorItemsContainer.AutoSize = true;
            this.monitorItemsContainer.Dock = DockStyle.Top;
            this.monitorItemsContainer.Location = new Point(0, 23);
            this.monitorItemsContainer.MinimumSize = new Size(210, 0);
            this.monitorItemsContainer.Name = "monitorItemsContainer";
            this.monitorItemsContainer.Size = new Size(210, 0);
            this.monitorItemsContainer.TabIndex = 3;
            // 
            // PLCopenAxisMonitorView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.monitorItemsContainer);
            this.Controls.Add(this.deviceSelectionPanel);
            this.Controls.Add(this.MonitorsElementHost);
            this.DoubleBuffered = true;
            this.MinimumSize = new Size(210, 2);
            this.Name = "PLCopenAxisMonitorView";
            this.Size = new Size(210, 554);
            this.Load += new EventHandler(this.PLCopenAxisMonitorView_Load);
            this.deviceSelectionPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

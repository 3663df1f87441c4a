/*
 * Shows live per-task performance graphs for one application running on a device chosen from the
 * primary project. The device combo drives the application combo. Choosing an application replaces
 * the monitoring provider, and the provider's task list is rebuilt into one Scope per monitorable
 * task, kept in _taskMonitors by task Id. Project object events refresh the device list through a
 * one-second deferred background thread that marshals back to the UI thread, while application
 * changes refresh at once. Scopes sample only while the view is visible and the device is
 * connected. Initialize must run before any selection, because it creates the provider factory
 * that selecting an application uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.ElreVia.DralaTia;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.Common.Guids;
using static FenveZa.MachineControlStudio.Common.Guids.CommandGuids;
using static FenveZa.MachineControlStudio.Common.Guids.ObjectGuids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.MonitoringProviders;
using FenveZa.MachineControlStudio.PerformanceMonitor.Properties;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace FenveZa.MachineControlStudio.PerformanceMonitor
{
    [TypeGuid("{BD52809B-52BD-46B4-85D6-813B22D31FB7}")]
    public sealed class PerformanceMonitorView : UserControl, IView, INotifyOnVisibilityChanged
    {
        /// <summary>
        /// Shared by the labels and scopes that UpdateApplicationsList creates for each task, so
        /// rebuilding the task panel creates no new fonts.
        /// </summary>
        private readonly Font _ramRomFont = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        private readonly Font _ramRomFontBold = new Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
        private readonly Font _ramRomFontTitleBold = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Point, 0);

        /// <summary>
        /// Holds only tasks whose SupportsMonitoring is true. Task events for any other Id are
        /// ignored. ResetClick searches the values by reference to find which task a context menu
        /// belongs to.
        /// </summary>
        private readonly Dictionary<Guid, Scope> _taskMonitors = new Dictionary<Guid, Scope>();

        /// <summary>
        /// Used only by UpdateDeviceListDeferred's worker thread, which waits on it with a
        /// one-second timeout before refreshing the device list.
        /// </summary>
        private readonly AutoResetEvent _updateDevicesResetEvent = new AutoResetEvent(false);

        private IApplicationMonitoringProvider _applicationMonitoringProvider;

        private bool _checkingNotifications;
        /// <summary>
        /// Counts pending deferred device refreshes and is changed only through Interlocked. Only
        /// the caller that raises it from 0 to 1 starts a worker thread.
        /// </summary>
        private int _isUpdatingDevices;
        private bool _isVisible;
        private IOnlineApplication _onlineApplication;
        private IOnlineDevice _onlineDevice;
        private Guid _selectedApplication;

        private Guid _selectedDevice;

        private System.ComponentModel.IContainer components;
        private Panel panelApplicationStatus;
        private LabelEx labelExApplicationState;
        private LabelEx labelExApplicationStateTitle;
        private ComboBox comboBoxApplications;
        private Panel panelTasks;
        private Panel applicationPanel;
        private LabelEx labelApplicationSelection;
        private Panel panelTasksOuter;
        private LinkLabelEx linkLabelExOnlineNotification;
        private ComboBox comboBoxDevices;
        private System.Windows.Forms.Timer timerCheckNotifications;
        private LabelEx labelExNoProjectLoaded;
        private ToolTip toolTipProvider;

        public PerformanceMonitorView()
        {
            InitializeComponent();
            // Double buffering together with the user-paint styles keeps the dynamically rebuilt
            // scopes from flickering when they redraw.
            DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        private bool IgnoreActiveApplicationSwitching { get; set; }

        private bool IsDeviceOnline
        {
            get { return _onlineDevice != null && _onlineDevice.IsConnected; }
        }

        private bool IsApplicationOnline
        {
            get { return _onlineApplication != null && _onlineApplication.IsLoggedIn; }
        }

        private IMonitoringProviderFactory MonitoringProviderFactory { get; set; }

        /// <summary>
        /// Setting a different value disposes the current provider and unhooks its events, then
        /// creates a new one only when both the device and the application are non-empty. The task
        /// panel is rebuilt after every change, so setting Guid.Empty leaves an empty panel and no
        /// provider.
        /// </summary>
        private Guid SelectedApplication
        {
            get => _selectedApplication;
            set
            {
                if (_selectedApplication != value)
                {
                    _selectedApplication = value;

                    if (_applicationMonitoringProvider != null)
                    {
                        _applicationMonitoringProvider.ApplicationStatusChanged -= OnApplicationMonitoringProviderApplicationStatusChanged;
                        _applicationMonitoringProvider.TaskChanged -= OnApplicationMonitoringProviderTaskChanged;
                        _applicationMonitoringProvider.TaskListChanged -= OnApplicationMonitoringProviderTaskListChanged;
                        _applicationMonitoringProvider.Dispose();
                        _applicationMonitoringProvider = null;
                    }

                    if (SelectedDevice != Guid.Empty && _selectedApplication != Guid.Empty)
                    {
                        _onlineApplication = SystemInstances.OnlineMgr.GetApplication(_selectedApplication);

                        // MonitoringProviderFactory is assigned in Initialize, so this setter must
                        // not run with a non-empty device before Initialize has been called.
                        _applicationMonitoringProvider = MonitoringProviderFactory.CreateApplicationMonitoringProvider(SelectedDevice, _selectedApplication, true);

                        if (_applicationMonitoringProvider != null)
                        {
                            _applicationMonitoringProvider.ApplicationStatusChanged += OnApplicationMonitoringProviderApplicationStatusChanged;
                            _applicationMonitoringProvider.TaskChanged += OnApplicationMonitoringProviderTaskChanged;
                            _applicationMonitoringProvider.TaskListChanged += OnApplicationMonitoringProviderTaskListChanged;

                            labelExApplicationState.Text = _applicationMonitoringProvider.StatusString;
                        }
                    }

                    UpdateApplicationsList();
                    OnUpdateNotifications(false);
                }
            }
        }

        /// <summary>
        /// A change stops the notification timer and drops the cached online device. Both are
        /// restored only for a non-empty device. The application list is then rebuilt for the new
        /// device, and that in turn resets SelectedApplication.
        /// </summary>
        private Guid SelectedDevice
        {
            get => _selectedDevice;
            set
            {
                if (_selectedDevice != value)
                {
                    _selectedDevice = value;

                    timerCheckNotifications.Stop();
                    _onlineDevice = null;

                    if (_selectedDevice != Guid.Empty)
                    {
                        _onlineDevice = SystemInstances.OnlineMgr.GetOnlineDevice(_selectedDevice);

                        timerCheckNotifications.Start();
                    }

                    UpdateTabPageApplications();
                    UpdateNotifications(false);
                }
            }
        }

        #region IView Members

        public string Caption
        {
            get { return Resources.PerformanceMonitorCommandName; }
        }

        public Control Control
        {
            get { return this; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Float; }
        }

        public string Description
        {
            get { return Resources.PerformanceMonitorDescription; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Control[] Panes
        {
            get { return new Control[] { this }; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Bottom
                       | DockingPosition.Docked
                       | DockingPosition.Float
                       | DockingPosition.Left
                       | DockingPosition.Right
                       | DockingPosition.Top;
            }
        }

        public Icon SmallIcon
        {
            get { return Resources.performance; }
        }

        #endregion

        #region Events

        #region Toolstrip Events

        private void ComboBoxApplications_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the Items collection can raise this event with index -1. The guard keeps
            // that from overwriting the selection.
            if (comboBoxApplications.SelectedIndex > -1 && comboBoxApplications.SelectedItem is ComboBoxEntry comboBoxEntry)
            {
                SelectedApplication = comboBoxEntry.Id;
            }
        }

        private void ComboBoxDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxDevices.SelectedIndex > -1 && comboBoxDevices.SelectedItem is ComboBoxEntry comboBoxEntry)
            {
                SelectedDevice = comboBoxEntry.Id;
            }
        }

        #endregion

        private void LabelExOnlineNotification_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LoginToApplication(SelectedApplication);
        }

        /// <summary>
        /// A device change goes through the deferred refresh, which coalesces bursts of object
        /// events. An application change rebuilds the application combo immediately.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid))
            {
                UpdateDeviceListDeferred();
            }

            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.ObjectGuid))
            {
                UpdateTabPageApplications();
            }
        }

        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid))
            {
                UpdateDeviceListDeferred();
            }

            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.ObjectGuid))
            {
                UpdateTabPageApplications();
            }
        }

        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Removal events carry a meta object rather than a Guid, so the type test uses that
            // instead.
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.MetaObject))
            {
                UpdateDeviceListDeferred();
            }

            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.MetaObject))
            {
                UpdateTabPageApplications();
            }
        }

        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid))
            {
                UpdateDeviceListDeferred();
            }

            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.ObjectGuid))
            {
                UpdateTabPageApplications();
            }
        }

        private void OnApplicationMonitoringProviderTaskListChanged(object sender, EventArgs e)
        {
            UpdateApplicationsList();
        }

        private void OnApplicationMonitoringProviderTaskChanged(object sender, TaskChangedEventArgs e)
        {
            // Updates arrive per task. A task without metrics, or one not shown as a scope, is
            // skipped so that the Metrics[0] access below cannot fail.
            if (e == null || e.TaskDetails == null || !_taskMonitors.ContainsKey(e.TaskDetails.Id) || e.TaskDetails.Metrics.Count == 0)
            {
                return;
            }

            var taskMonitor = _taskMonitors[e.TaskDetails.Id];
            var metric = e.TaskDetails.Metrics[0];
            // The first metric drives the graph and the main text, and an optional second metric
            // fills the sub-text. Example: DisplayName "Load", ValueFormat "0.00", Units "%" and
            // value 4.5 give "Load:\t4.50%" under a culture that uses '.' as the decimal
            // separator.
            taskMonitor.Value = metric.Value.Value;
            taskMonitor.Text = metric.Key.DisplayName + ":\t" + metric.Value.Value.ToString(metric.Key.ValueFormat) + metric.Key.Units;

            if (e.TaskDetails.Metrics.Count > 1)
            {
                metric = e.TaskDetails.Metrics[1];
                taskMonitor.SubText = metric.Key.DisplayName + ":\t" + metric.Value.Value.ToString(metric.Key.ValueFormat) + metric.Key.Units;
            }
        }

        private void OnApplicationMonitoringProviderApplicationStatusChanged(object sender, ApplicationStatusChangedEventArgs e)
        {
            labelExApplicationState.Text = e.StatusString;
        }

        /// <summary>
        /// Login and logout events for other devices are ignored. For the selected device, the
        /// notification is refreshed and the scopes are started or stopped to match the new
        /// connection state.
        /// </summary>
        private void OnlineMgr_AfterDeviceLoginLogout(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == SelectedDevice)
            {
                UpdateNotifications(false);
                SetScopes();
            }
        }

        private void PerformanceMonitorView_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the notification link no wider than the view and limits its height, so the
            // wrapped text ends in an ellipsis instead of growing.
            linkLabelExOnlineNotification.MaximumSize = new Size(Width, 45);
        }

        private void PrimaryProject_ActiveApplicationChanged(IProject project)
        {
            if (IgnoreActiveApplicationSwitching)
            {
                return;
            }

            // The device is selected before the application because the application combo is
            // filled only from applications below the selected device.
            if (project.ActiveApplication != Guid.Empty)
            {
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, project.ActiveApplication).Object;

                if (obj is IApplicationObject activeApplicationObject)
                {
                    SelectDevice(activeApplicationObject.DeviceGuid);
                    SelectApplication(project.ActiveApplication);
                }
            }
        }

        /// <summary>
        /// Moves the active-application subscription from the old project to the new one, so only
        /// the primary project's changes reach this view.
        /// </summary>
        private void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                if (oldProject != null)
                {
                    oldProject.ActiveApplicationChanged -= PrimaryProject_ActiveApplicationChanged;
                }

                if (newProject != null)
                {
                    newProject.ActiveApplicationChanged += PrimaryProject_ActiveApplicationChanged;
                }

                UpdateDeviceListDeferred();
                UpdateProjectLoadedPrompt();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ResetClick(object sender, EventArgs e)
        {
            if (_applicationMonitoringProvider == null)
            {
                return;
            }

            // The clicked item's owner is the ContextMenuStrip attached to a Scope. Its
            // SourceControl identifies which scope was right-clicked.
            var contextMenu = (sender as ToolStripItem)?.Owner as ContextMenuStrip;

            if (contextMenu == null)
            {
                return;
            }

            var mode = _applicationMonitoringProvider.ResourceResetMode;

            // A reset applies only when the menu was opened from a task scope. In PerTask mode it
            // passes that task's metric names keyed by task Id, and in the other modes it passes
            // null.
            if (contextMenu.SourceControl is Scope scope)
            {
                var tasks = new Dictionary<Guid, List<string>>();
                // A scope that is not in _taskMonitors leaves the dictionary empty, and Reset is
                // then still called with that empty dictionary.
                var taskKvp = _taskMonitors.FirstOrDefault(v => v.Value == scope);

                if (taskKvp.Value != null)
                {
                    if (mode == ResourceResetMode.PerTask)
                    {
                        var task = _applicationMonitoringProvider.Tasks.FirstOrDefault(t => t.Id == taskKvp.Key);

                        if (task != null)
                        {
                            tasks.Add(taskKvp.Key, task.Metrics.Select(t => t.Key.Name).ToList());
                        }
                    }
                    else
                    {
                        tasks = null;
                    }
                }

                _applicationMonitoringProvider.Reset(tasks);
            }
        }

        private void TimerCheckNotifications_Tick(object sender, EventArgs e)
        {
            if (!_checkingNotifications)
            {
                UpdateNotifications(true);
            }
        }

        /// <summary>
        /// Each item keeps its id in Tag and routes clicks to ResetClick, which decides the reset
        /// scope from the provider's mode rather than from the tag.
        /// </summary>
        private void AddContextMenuItem(ToolStrip menu, string id, string displayName)
        {
            if (menu == null)
            {
                return;
            }

            var tsItem = menu.Items.Add(displayName, Resources.Reset.ToBitmap());

            tsItem.Tag = id;
            tsItem.Click += ResetClick;
        }

        private void OnUpdateNotifications(bool timedUpdate)
        {
            // If the monitoring doesn't work, no need to keep constantly spamming the message
            if (!timedUpdate)
            {
                linkLabelExOnlineNotification.Visible = !IsDeviceOnline;
            }
        }

        /// <summary>
        /// Scopes run only while the view is visible and the device is connected. forceStop lets
        /// Dispose stop them whatever the state. The task panel follows the device connection
        /// alone, not visibility.
        /// </summary>
        private void SetScopes(bool forceStop = false)
        {
            if (_isVisible && IsDeviceOnline && !forceStop)
            {
                foreach (var taskScope in _taskMonitors.Values)
                {
                    taskScope?.Start();
                }
            }
            else
            {
                foreach (var taskScope in _taskMonitors.Values)
                {
                    taskScope?.Stop();
                }
            }

            panelTasks.Visible = IsDeviceOnline;
        }

        /// <summary>
        /// An unknown Guid, including Guid.Empty, falls back to the first entry. The application
        /// combo therefore always ends with a selection when it has items.
        /// </summary>
        private void SelectApplication(Guid applicationGuid)
        {
            // Really shouldn't be possible, but...
            if (comboBoxApplications.Items.Count == 0)
            {
                comboBoxApplications.SelectedIndex = -1;
                return;
            }

            foreach (ComboBoxEntry item in comboBoxApplications.Items)
            {
                if (item.Id == applicationGuid)
                {
                    comboBoxApplications.SelectedItem = item;
                    return;
                }
            }

            comboBoxApplications.SelectedIndex = 0;
        }

        /// <summary>
        /// Unlike SelectApplication, an empty device combo is left untouched, because the device
        /// list hides the combo when it finds no devices.
        /// </summary>
        private void SelectDevice(Guid deviceGuid)
        {
            foreach (ComboBoxEntry item in comboBoxDevices.Items)
            {
                if (item.Id == deviceGuid)
                {
                    comboBoxDevices.SelectedItem = item;
                    return;
                }
            }

            if (comboBoxDevices.Items.Count > 0)
            {
                comboBoxDevices.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the task panel from the current provider. The existing scopes are passed to
        /// SetScopes and then dropped, and every child control is disposed.
        /// </summary>
        private void UpdateApplicationsList()
        {
            SetScopes();
            _taskMonitors.Clear();

            // The controls are copied to a list first, because disposing a control removes it from
            // its parent's collection while the loop walks it.
            foreach (Control control in panelTasks.Controls.Cast<Control>().ToList())
            {
                control.Dispose();
            }

            panelTasks.Controls.Clear();

            if (_applicationMonitoringProvider != null && _applicationMonitoringProvider.Tasks.Any())
            {
                if (_applicationMonitoringProvider.Tasks.Any(t => t.SupportsMonitoring))
                {
                    foreach (var task in _applicationMonitoringProvider.Tasks.Where(t => t.SupportsMonitoring))
                    {
                        var labelTitle = new LabelEx
                        {
                            Dock = DockStyle.Top,
                            Height = 34,
                            Text = task.Name,
                            Font = _ramRomFontTitleBold,
                            ForeColor = ColorScheme.TitleForeColor,
                            BackColor = Color.Transparent,
                            Padding = new Padding(0, 10, 0, 0)
                        };

                        // Each control is docked to the top and then brought to the front, so it
                        // lays out below the ones added before it. The panel therefore reads
                        // title, scope, title, scope in task order.
                        panelTasks.Controls.Add(labelTitle);
                        labelTitle.BringToFront();

                        var scope = new Scope
                        {
                            Dock = DockStyle.Top,
                            ForeColor = Color.DodgerBlue,
                            Height = 95,
                            Font = _ramRomFontBold,
                            SubTextFont = _ramRomFontBold,
                            ValueStringFormat = "#0"
                        };

                        if (task.Metrics.Any())
                        {
                            var metric = task.Metrics[0];

                            // A minimum and maximum both equal to 0 mean the first metric declares
                            // no range, so the scope scales to the data. Otherwise the range is
                            // fixed. For example, a minimum of 0 and a maximum of 100 pin the axis
                            // to 0..100.
                            if (metric.Key.MinimumValue == 0 && metric.Key.MaximumValue == 0)
                            {
                                scope.ScaleMode = ScopeScaleMode.Dynamic;
                            }
                            else
                            {
                                scope.ScaleMode = ScopeScaleMode.Static;
                                scope.MaximumValue = metric.Key.MaximumValue;
                                scope.MinimumValue = metric.Key.MinimumValue;
                            }

                            // The reset menu is attached only to scopes of tasks that have
                            // metrics, and only when the provider supports some kind of reset.
                            if (_applicationMonitoringProvider.ResourceResetMode != ResourceResetMode.None)
                            {
                                if (_applicationMonitoringProvider == null)
                                {
                                    return;
                                }

                                var cm = new ContextMenuStrip();

                                switch (_applicationMonitoringProvider.ResourceResetMode)
                                {
                                    // PerTask mode offers a per-task reset item, and
                                    // PerApplication offers a reset of all tasks. ResetClick
                                    // builds a per-task dictionary only in PerTask mode and
                                    // passes null otherwise.
                                    case ResourceResetMode.PerTask:
                                        AddContextMenuItem(cm, "Reset", "Reset");
                                        break;
                                    case ResourceResetMode.PerApplication:
                                        AddContextMenuItem(cm, "ResetAll", "Reset All");
                                        break;
                                }

                                scope.ContextMenuStrip = cm;
                            }
                        }

                        _taskMonitors.Add(task.Id, scope);
                        panelTasks.Controls.Add(scope);
                        scope.BringToFront();
                    }
                }
                else
                {
                    // Shown when the application has tasks but none of them can be monitored. No
                    // scopes are created in that case.
                    var labelWarning = new LabelEx
                    {
                        Dock = DockStyle.Fill,
                        Text = "This application does not contain any tasks which support monitoring.",
                        Font = _ramRomFont,
                        ForeColor = ColorScheme.TextForeColor,
                        BackColor = Color.Transparent,
                        Padding = new Padding(0, 10, 0, 0)
                    };

                    panelTasks.Controls.Add(labelWarning);
                    labelWarning.BringToFront();
                }

                // SetScopes still requires visibility and a connected device, so an application
                // that is logged in but hidden does not start sampling.
                if (IsApplicationOnline)
                {
                    SetScopes();
                }
            }
        }

        /// <summary>
        /// Clearing SelectedDevice first also clears the application combo and disposes the
        /// provider. The previous device is restored by Guid only if it is still in the rebuilt
        /// list.
        /// </summary>
        private void UpdateDeviceList()
        {
            var oldSelectedDevice = SelectedDevice;

            SelectedDevice = Guid.Empty;
            comboBoxDevices.Items.Clear();

            var deviceEntries = new List<ComboBoxEntry>();

            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                try
                {
                    foreach (var deviceGuid in SystemInstances.ObjectMgr.GetAllObjects(SystemInstances.Engine.Projects.PrimaryProject.Handle))
                    {
                        var metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, deviceGuid);

                        // Objects named "<Empty>" are skipped even when they are devices.
                        if (!ProjectHelper.IsObjectOfType<IDeviceObject>(metaObj) || metaObj.Name == "<Empty>")
                        {
                            continue;
                        }

                        var allowedDevice = false;

                        foreach (var property in metaObj.Properties)
                        {
                            if (property is IDeviceProperty dp)
                            {
                                var deviceType = (int)dp.DeviceIdentification.Type;

                                // Only devices whose identification type is one of these two
                                // values are listed.
                                if (deviceType == 0x1000 || deviceType == 0x1006)
                                {
                                    deviceEntries.Add(new ComboBoxEntry(metaObj.Name, metaObj.ObjectGuid));
                                    allowedDevice = true;
                                }
                            }

                            // Stops at the first matching property so a device is added to the
                            // list only once.
                            if (allowedDevice)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (InvalidProjectHandleException)
                {
                    deviceEntries.Clear();
                }
            }

            if (deviceEntries.Count == 0)
            {
                // With no devices, SelectedDevice stays Guid.Empty, so no applications or provider
                // exist until a later refresh.
                comboBoxDevices.Visible = false;
                return;
            }

            comboBoxDevices.Visible = true;
            comboBoxDevices.Items.AddRange(deviceEntries.ToArray());
            SelectDevice(oldSelectedDevice);

            if (comboBoxDevices.SelectedIndex < 0)
            {
                comboBoxDevices.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Calls that arrive while a refresh is pending only raise and lower the counter, so a
        /// burst of object events leads to a single UpdateDeviceList. The worker waits on the event
        /// with a one-second timeout and keeps waiting only while the event is signalled.
        /// </summary>
        private void UpdateDeviceListDeferred()
        {
            _updateDevicesResetEvent.Reset();

            if (Interlocked.Increment(ref _isUpdatingDevices) == 1)
            {
                var updateDevicesThread = new Thread(() =>
                {
                    while (_updateDevicesResetEvent.WaitOne(1000))
                    {
                        _updateDevicesResetEvent.Set();
                    }

                    try
                    {
                        // The view may have been disposed, or never shown, while the thread
                        // waited. Invoke needs a live handle, and it runs UpdateDeviceList on the
                        // UI thread because that method touches controls.
                        if (!Disposing && !IsDisposed && IsHandleCreated)
                        {
                            Invoke(new Action(UpdateDeviceList));
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Lowering the counter in finally lets the next change start a new worker,
                        // even when the refresh throws and the exception is swallowed.
                        Interlocked.Decrement(ref _isUpdatingDevices);
                    }
                });

                updateDevicesThread.Start();
            }
            else
            {
                Interlocked.Decrement(ref _isUpdatingDevices);
            }
        }

        /// <summary>
        /// The flag marks a check in progress so the timer's tick handler skips starting another
        /// one meanwhile.
        /// </summary>
        private void UpdateNotifications(bool timedUpdated)
        {
            _checkingNotifications = true;

            OnUpdateNotifications(timedUpdated);

            _checkingNotifications = false;
        }

        private void UpdateProjectLoadedPrompt()
        {
            labelExNoProjectLoaded.Visible = SystemInstances.Engine.Projects.PrimaryProject == null;

            if (labelExNoProjectLoaded.Visible)
            {
                labelExNoProjectLoaded.BringToFront();
            }
        }

        /// <summary>
        /// Reads the old selection before resetting it, because setting SelectedApplication to
        /// Guid.Empty tears down the provider. With one application or none, the selection panel is
        /// hidden. A single application is still added and selected so that monitoring starts
        /// without user input.
        /// </summary>
        private void UpdateTabPageApplications()
        {
            var oldSelectedApplication = SelectedApplication;

            SelectedApplication = Guid.Empty;
            comboBoxApplications.Items.Clear();

            var appEntries = new List<ComboBoxEntry>();

            if (SystemInstances.Engine.Projects.PrimaryProject != null && SelectedDevice != Guid.Empty)
            {
                try
                {
                    // Lists only applications below the selected device, and only those that can
                    // go online.
                    foreach (var appGuid in ProjectHelper.FindAllObjectIdsBelow<IApplicationObject>(SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, SelectedDevice), typeof(IDeviceObject), true))
                    {
                        var obj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, appGuid).Object;

                        if (obj is IOnlineApplicationObject appObj)
                        {
                            appEntries.Add(new ComboBoxEntry(ProjectHelper.GetApplicationName(appObj), appGuid));
                        }
                    }
                }
                catch (InvalidProjectHandleException)
                {
                    appEntries.Clear();
                }
            }

            if (appEntries.Count <= 1)
            {
                applicationPanel.Visible = false;

                if (appEntries.Count == 1)
                {
                    var appEntry = appEntries.First();

                    comboBoxApplications.Items.Add(appEntry);
                    SelectApplication(appEntry.Id);
                }
            }
            else
            {
                applicationPanel.Visible = true;
                comboBoxApplications.Items.AddRange(appEntries.ToArray());

                SelectApplication(oldSelectedApplication);
                if (comboBoxApplications.SelectedIndex < 0)
                {
                    comboBoxApplications.SelectedIndex = 0;
                }
            }
        }

        #region Mandatory Windows.Forms Implementation

        /// <summary>
        /// Stops all scopes and unhooks every global manager event, so those managers stop calling
        /// into the disposed view. components owns the timer and the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    SetScopes(true);
                    _taskMonitors.Clear();

                    if (_applicationMonitoringProvider != null)
                    {
                        _applicationMonitoringProvider.ApplicationStatusChanged -= OnApplicationMonitoringProviderApplicationStatusChanged;
                        _applicationMonitoringProvider.TaskChanged -= OnApplicationMonitoringProviderTaskChanged;
                        _applicationMonitoringProvider.TaskListChanged -= OnApplicationMonitoringProviderTaskListChanged;
                        _applicationMonitoringProvider.Dispose();
                    }

                    SystemInstances.ObjectMgr.ObjectAdded -= ObjectMgr_ObjectAdded;
                    SystemInstances.ObjectMgr.ObjectModified -= ObjectMgr_ObjectModified;
                    SystemInstances.ObjectMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;
                    SystemInstances.ObjectMgr.ObjectRenamed -= ObjectMgr_ObjectRenamed;
                    SystemInstances.OnlineMgr.AfterDeviceLogin -= OnlineMgr_AfterDeviceLoginLogout;
                    SystemInstances.OnlineMgr.AfterDeviceLogout -= OnlineMgr_AfterDeviceLoginLogout;

                    SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched -= Projects_AfterPrimaryProjectSwitched;

                    if (SystemInstances.Engine.Projects.PrimaryProject != null)
                    {
                        SystemInstances.Engine.Projects.PrimaryProject.ActiveApplicationChanged -= PrimaryProject_ActiveApplicationChanged;
                    }

                    components?.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// UpdateDeviceListDeferred does nothing until a handle exists, so the device list and the
        /// active application are synced here once the handle is created.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateDeviceList();
            UpdateProjectLoadedPrompt();

            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                PrimaryProject_ActiveApplicationChanged(SystemInstances.Engine.Projects.PrimaryProject);
            }
        }

        /// <summary>
        /// Layout depends on the Controls.Add order. Docking lays out from the last control added,
        /// so from top to bottom the view shows the device combo, the login link, the application
        /// panel and then the task area. The no-project label is anchored over the whole view and
        /// brought to front only when no project is loaded.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panelApplicationStatus = new Panel();
            labelExApplicationState = new LabelEx();
            labelExApplicationStateTitle = new LabelEx();
            comboBoxApplications = new ComboBox();
            panelTasks = new Panel();
            applicationPanel = new Panel();
            labelApplicationSelection = new LabelEx();
            panelTasksOuter = new Panel();
            linkLabelExOnlineNotification = new LinkLabelEx();
            comboBoxDevices = new ComboBox();
            timerCheckNotifications = new System.Windows.Forms.Timer(components);
            toolTipProvider = new ToolTip(components);
            labelExNoProjectLoaded = new LabelEx();
            panelApplicationStatus.SuspendLayout();
            applicationPanel.SuspendLayout();
            panelTasksOuter.SuspendLayout();
            SuspendLayout();
            //
            // panelApplicationStatus
            //
            panelApplicationStatus.AutoSize = true;
            panelApplicationStatus.Controls.Add(labelExApplicationState);
            panelApplicationStatus.Controls.Add(labelExApplicationStateTitle);
            panelApplicationStatus.Dock = DockStyle.Top;
            panelApplicationStatus.Location = new Point(0, 0);
            panelApplicationStatus.Name = "panelApplicationStatus";
            panelApplicationStatus.Padding = new Padding(0, 10, 0, 0);
            panelApplicationStatus.Size = new Size(435, 33);
            panelApplicationStatus.TabIndex = 20;
            //
            // labelExApplicationState
            //
            labelExApplicationState.AutoSize = true;
            labelExApplicationState.Dock = DockStyle.Fill;
            labelExApplicationState.Location = new Point(99, 10);
            labelExApplicationState.Name = "labelExApplicationState";
            labelExApplicationState.Padding = new Padding(0, 10, 0, 0);
            labelExApplicationState.Size = new Size(37, 23);
            labelExApplicationState.TabIndex = 22;
            labelExApplicationState.Text = "Offline";
            //
            // labelExApplicationStateTitle
            //
            labelExApplicationStateTitle.AutoSize = true;
            labelExApplicationStateTitle.Dock = DockStyle.Left;
            labelExApplicationStateTitle.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExApplicationStateTitle.Location = new Point(0, 10);
            labelExApplicationStateTitle.Name = "labelExApplicationStateTitle";
            labelExApplicationStateTitle.Padding = new Padding(0, 10, 0, 0);
            labelExApplicationStateTitle.Size = new Size(99, 23);
            labelExApplicationStateTitle.TabIndex = 21;
            labelExApplicationStateTitle.Text = "Application State:";
            //
            // comboBoxApplications
            //
            comboBoxApplications.Dock = DockStyle.Bottom;
            comboBoxApplications.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxApplications.FlatStyle = FlatStyle.System;
            comboBoxApplications.FormattingEnabled = true;
            comboBoxApplications.Location = new Point(0, 34);
            comboBoxApplications.Name = "comboBoxApplications";
            comboBoxApplications.Size = new Size(435, 21);
            comboBoxApplications.TabIndex = 23;
            comboBoxApplications.SelectedIndexChanged += ComboBoxApplications_SelectedIndexChanged;
            //
            // panelTasks
            //
            panelTasks.AutoScroll = true;
            panelTasks.BackColor = Color.WhiteSmoke;
            panelTasks.Dock = DockStyle.Fill;
            panelTasks.Location = new Point(0, 33);
            panelTasks.Name = "panelTasks";
            panelTasks.Size = new Size(435, 476);
            panelTasks.TabIndex = 21;
            panelTasks.Visible = false;
            //
            // applicationPanel
            //
            applicationPanel.AutoSize = true;
            applicationPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            applicationPanel.BackColor = Color.WhiteSmoke;
            applicationPanel.Controls.Add(labelApplicationSelection);
            applicationPanel.Controls.Add(comboBoxApplications);
            applicationPanel.Dock = DockStyle.Top;
            applicationPanel.Location = new Point(0, 52);
            applicationPanel.Name = "applicationPanel";
            applicationPanel.Size = new Size(435, 55);
            applicationPanel.TabIndex = 22;
            //
            // labelApplicationSelection
            //
            labelApplicationSelection.Dock = DockStyle.Bottom;
            labelApplicationSelection.Font = new Font("Segoe UI", 9f);
            labelApplicationSelection.ForeColor = Color.FromArgb(150, 150, 150);
            labelApplicationSelection.Location = new Point(0, 0);
            labelApplicationSelection.Name = "labelApplicationSelection";
            labelApplicationSelection.Size = new Size(435, 34);
            labelApplicationSelection.TabIndex = 22;
            labelApplicationSelection.Tag = "";
            labelApplicationSelection.Text = "Please select an application to monitor :";
            //
            // panelTasksOuter
            //
            panelTasksOuter.BackColor = Color.WhiteSmoke;
            panelTasksOuter.Controls.Add(panelTasks);
            panelTasksOuter.Controls.Add(panelApplicationStatus);
            panelTasksOuter.Dock = DockStyle.Fill;
            panelTasksOuter.Location = new Point(0, 107);
            panelTasksOuter.Name = "panelTasksOuter";
            panelTasksOuter.Size = new Size(435, 509);
            panelTasksOuter.TabIndex = 23;
            //
            // linkLabelExOnlineNotification
            //
            linkLabelExOnlineNotification.ActiveLinkColor = Color.DodgerBlue;
            linkLabelExOnlineNotification.AutoEllipsis = true;
            linkLabelExOnlineNotification.AutoSize = true;
            linkLabelExOnlineNotification.BackColor = Color.Transparent;
            linkLabelExOnlineNotification.Dock = DockStyle.Top;
            linkLabelExOnlineNotification.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            linkLabelExOnlineNotification.Image = Resources.StatusAnnotations_Information_16xLG_color;
            linkLabelExOnlineNotification.ImageAlign = ContentAlignment.MiddleLeft;
            linkLabelExOnlineNotification.LinkArea = new LinkArea(9, 25);
            linkLabelExOnlineNotification.LinkColor = Color.DodgerBlue;
            linkLabelExOnlineNotification.Location = new Point(0, 21);
            linkLabelExOnlineNotification.MaximumSize = new Size(200, 44);
            linkLabelExOnlineNotification.Name = "linkLabelExOnlineNotification";
            linkLabelExOnlineNotification.Padding = new Padding(20, 5, 10, 5);
            linkLabelExOnlineNotification.Size = new Size(198, 31);
            linkLabelExOnlineNotification.TabIndex = 24;
            linkLabelExOnlineNotification.TabStop = true;
            linkLabelExOnlineNotification.Text = "You must login to this application in order to monitor performance.";
            linkLabelExOnlineNotification.TextAlign = ContentAlignment.MiddleLeft;
            linkLabelExOnlineNotification.UseCompatibleTextRendering = true;
            linkLabelExOnlineNotification.Visible = false;
            linkLabelExOnlineNotification.VisitedLinkColor = Color.DodgerBlue;
            linkLabelExOnlineNotification.LinkClicked += LabelExOnlineNotification_LinkClicked;
            //
            // comboBoxDevices
            //
            comboBoxDevices.Dock = DockStyle.Top;
            comboBoxDevices.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDevices.FlatStyle = FlatStyle.System;
            comboBoxDevices.FormattingEnabled = true;
            comboBoxDevices.Location = new Point(0, 0);
            comboBoxDevices.Name = "comboBoxDevices";
            comboBoxDevices.Size = new Size(435, 21);
            comboBoxDevices.TabIndex = 0;
            comboBoxDevices.SelectedIndexChanged += ComboBoxDevices_SelectedIndexChanged;
            //
            // timerCheckNotifications
            //
            timerCheckNotifications.Interval = 1000;
            timerCheckNotifications.Tick += TimerCheckNotifications_Tick;
            //
            // labelExNoProjectLoaded
            //
            labelExNoProjectLoaded.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            labelExNoProjectLoaded.BackColor = Color.WhiteSmoke;
            labelExNoProjectLoaded.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelExNoProjectLoaded.ForeColor = Color.FromArgb(100, 100, 100);
            labelExNoProjectLoaded.Location = new Point(0, 0);
            labelExNoProjectLoaded.Name = "labelExNoProjectLoaded";
            labelExNoProjectLoaded.Padding = new Padding(0, 25, 0, 0);
            labelExNoProjectLoaded.Size = new Size(435, 637);
            labelExNoProjectLoaded.TabIndex = 12;
            labelExNoProjectLoaded.Text = "No project loaded";
            labelExNoProjectLoaded.TextAlign = ContentAlignment.TopCenter;
            toolTipProvider.SetToolTip(labelExNoProjectLoaded, "No project loaded");
            //
            // PerformanceMonitorView
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(253, 251, 172);
            Controls.Add(panelTasksOuter);
            Controls.Add(applicationPanel);
            Controls.Add(linkLabelExOnlineNotification);
            Controls.Add(labelExNoProjectLoaded);
            Controls.Add(comboBoxDevices);
            MinimumSize = new Size(40, 0);
            Name = "PerformanceMonitorView";
            Size = new Size(435, 616);
            SizeChanged += PerformanceMonitorView_SizeChanged;
            panelApplicationStatus.ResumeLayout(false);
            panelApplicationStatus.PerformLayout();
            applicationPanel.ResumeLayout(false);
            panelTasksOuter.ResumeLayout(false);
            panelTasksOuter.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #endregion

        #region IView Members

        /// <summary>
        /// The view handles no standard commands, so it reports every command as unavailable and
        /// ignores attempts to execute one.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void EnableVisibilityChangeNotification()
        {
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void Initialize()
        {
            SystemInstances.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            SystemInstances.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
            SystemInstances.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
            SystemInstances.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;
            SystemInstances.OnlineMgr.AfterDeviceLogin += OnlineMgr_AfterDeviceLoginLogout;
            SystemInstances.OnlineMgr.AfterDeviceLogout += OnlineMgr_AfterDeviceLoginLogout;
            SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched += Projects_AfterPrimaryProjectSwitched;

            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                SystemInstances.Engine.Projects.PrimaryProject.ActiveApplicationChanged += PrimaryProject_ActiveApplicationChanged;
            }

            // Must be created before UpdateDeviceList, because selecting a device cascades into
            // the SelectedApplication setter, which asks this factory for a provider.
            MonitoringProviderFactory = ComponentManager.Singleton.InstanceFactory.CreateInstance<IMonitoringProviderFactory>(ObjectGuids.Mcs.ResourceMonitorFactory, new NewestVersionConstraint());
            
            UpdateProjectLoadedPrompt();
            UpdateDeviceList();

            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;

            if (primaryProject != null && primaryProject.ActiveApplication != Guid.Empty)
            {
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, primaryProject.ActiveApplication).Object;

                if (obj is IApplicationObject activeApplicationObject)
                {
                    // Device selection, a fresh application list and then application selection,
                    // in that order, make the active application available in the combo before it
                    // is chosen.
                    SelectDevice(activeApplicationObject.DeviceGuid);
                    UpdateTabPageApplications();
                    SelectApplication(primaryProject.ActiveApplication);
                }
            }
        }

        /// <summary>
        /// Runs the login command as a batch, with the application Guid in string form as its only
        /// argument.
        /// </summary>
        public static void LoginToApplication(Guid applicationId)
        {
            SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.LoginSelectedApplicationCommand).ExecuteBatch(new[] { applicationId.ToString() });
        }

        /// <summary>
        /// Starts the scopes when the view is shown and stops them when it is hidden, so a hidden
        /// view keeps no scopes sampling.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            _isVisible = bVisible;
            SetScopes();
        }

        #endregion
    }
}

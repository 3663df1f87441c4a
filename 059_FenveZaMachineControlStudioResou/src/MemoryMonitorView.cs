/*
 * Hosts a dockable view that shows pie charts of memory-area and storage usage for one device of
 * the primary project, plus notification links and device-selection controls. The selected device
 * is the hub: changing it disposes the two monitoring providers, creates new ones from the
 * factory, rebuilds the charts and restarts the notification timer. Provider events, project
 * object changes and the active-application switch all feed back into that selection. Chart
 * refreshes are debounced through a UI timer, and device-list refreshes through a worker thread
 * that marshals back with Invoke. Initialize must run before any device is selected, because it
 * creates the chart dictionaries and the provider factory.
 */
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.MonitoringProviders;
using FenveZa.MachineControlStudio.ResourceMonitor.Controls;
using FenveZa.MachineControlStudio.ResourceMonitor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.ResourceMonitor
{
    [_3S.ElreVia.Core.Components.TypeGuid("{031C6C2F-743D-466C-BA65-2CEB23B321F5}")]
    public sealed partial class MemoryMonitorView : UserControl, IView, INotifyOnVisibilityChanged
    {
        #region private members
        /// <summary>
        /// Set by CmdMan_CommandRaisedException when a build or code-generation command raises; the
        /// build loop in LinkLabelExUpdateNotification_LinkClicked checks it after each command and
        /// stops.
        /// </summary>
        private bool _abortUpdate;
        /// <summary>
        /// Worker threads started by UpdateDeviceListDeferred wait on this event with a one-second
        /// timeout; each call resets it first.
        /// </summary>
        private AutoResetEvent _updateDevicesResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Storage charts keyed by mount point, so UpdateMonitors can route fresh usage to the
        /// chart that already shows that mount point.
        /// </summary>
        private Dictionary<string, StorageDeviceChart> _storageChartsByMountPoint;
        /// <summary>
        /// Memory-area pie charts keyed by the area id returned by the memory provider's
        /// GetAllMemoryAreas.
        /// </summary>
        private Dictionary<int, PieChart> _chartControls;
        private IMemoryMonitoringProvider _memoryAreaMonitoringProvider;
        private IStorageMonitoringProvider _storageMonitoringProvider;
        /// <summary>
        /// Accumulates with OR across debounced requests, so one forced request in a burst forces
        /// the whole deferred update; OnDeferredUpdateTimer_Tick consumes and clears it.
        /// </summary>
        private bool _forcedDeferredUpdate = false;
        /// <summary>
        /// Last value passed to OnVisibilityChanged; the notification timer only runs while this is
        /// true.
        /// </summary>
        private bool _visible = false;
        /// <summary>
        /// True while UpdateNotifications runs, so a timer tick that arrives meanwhile does not
        /// start a second check.
        /// </summary>
        private bool _checkingNotifications = false;
        /// <summary>
        /// Counter changed only through Interlocked; it is 1 while one device-list worker thread is
        /// pending.
        /// </summary>
        private int _isUpdatingDevices = 0;
        /// <summary>
        /// Fetched in StartNotificationTimer for the selected device and cleared on every device
        /// change; IsDeviceOnline reads it.
        /// </summary>
        private IOnlineDevice _onlineDevice;
        private IMonitoringProviderFactory _monitoringProviderFactory;
        private Guid _selectedDevice;
        #endregion private members

        #region private properties
        /// <summary>
        /// True while the update link builds every application, so the temporary active-application
        /// switches do not change the selected device.
        /// </summary>
        private bool IgnoreActiveApplicationSwitching { get; set; }
        /// <summary>
        /// A null device counts as offline, which is the case until StartNotificationTimer fetches
        /// one.
        /// </summary>
        private bool IsDeviceOnline => _onlineDevice != null && _onlineDevice.IsConnected;
        private IMonitoringProviderFactory MonitoringProviderFactory => _monitoringProviderFactory;
        /// <summary>
        /// Setting a new value drives the whole device switch; setting the current value does
        /// nothing.
        /// </summary>
        private Guid SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                if (_selectedDevice != value)
                {
                    _selectedDevice = value;
                    // The timer is stopped and the old online device dropped before the providers
                    // are replaced, so no tick reads state of the previous device.
                    timerCheckNotifications.Stop();
                    _onlineDevice = null;
                    StartNotificationTimer();
                    // Replaces the providers and rebuilds the charts; notifications are refreshed
                    // only afterwards, because they read the new providers.
                    OnSelectedDeviceChanged();
                    UpdateNotifications(false);
                }
            }
        }
        #endregion private properties

        /// <summary>
        /// Requires InitializeComponent first, since the style settings and z-order below act on
        /// the designer-created controls.
        /// </summary>
        public MemoryMonitorView() : base()
        {
            InitializeComponent();

            DoubleBuffered = true;
            SetStyle(
                ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true
            );

            // Docking lays out controls from the back of the z-order to the front, so the Fill
            // panel at the front gets only the space left after the combo box and the Top-docked
            // links.
            panelContents.BringToFront();
        }

        #region UserControl
        /// <summary>
        /// Undoes everything Initialize set up; the finally block makes sure the base control is
        /// disposed even if an unsubscription throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (_deferredUpdateTimer != null)
                    {
                        if (_deferredUpdateTimer.Enabled)
                        {
                            _deferredUpdateTimer.Stop();
                        }
                        _deferredUpdateTimer.Dispose();
                    }

                    if (_memoryAreaMonitoringProvider != null)
                    {
                        _memoryAreaMonitoringProvider.MemoryAreaUpdated -= MemoryAreaMonitoringProviderUsageChanged;
                        _memoryAreaMonitoringProvider.Dispose();
                        _memoryAreaMonitoringProvider = null;
                    }

                    if (_storageMonitoringProvider != null)
                    {
                        _storageMonitoringProvider.StorageUsageUpdated -= OnStorageUsageUpdated;
                        _storageMonitoringProvider.Dispose();
                        _storageMonitoringProvider = null;
                    }

                    if (_updateDevicesResetEvent != null)
                    {
                        _updateDevicesResetEvent.Dispose();
                        _updateDevicesResetEvent = null;
                    }

                    SystemInstances.ObjectMgr.ObjectAdded -= ObjectMgr_ObjectAdded;
                    SystemInstances.ObjectMgr.ObjectModified -= ObjectMgr_ObjectModified;
                    SystemInstances.ObjectMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;
                    SystemInstances.ObjectMgr.ObjectRenamed -= ObjectMgr_ObjectRenamed;
                    SystemInstances.OnlineMgr.AfterDeviceLogin -= OnlineMgr_AfterDeviceLogin;
                    SystemInstances.OnlineMgr.AfterDeviceLogout -= OnlineMgr_AfterDeviceLogout;

                    SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched -= Projects_AfterPrimaryProjectSwitched;
                    // Only the current primary project is unsubscribed here; earlier projects were
                    // already unsubscribed when Projects_AfterPrimaryProjectSwitched moved the
                    // handler.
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
        /// Once a window handle exists, rebuilds the device list and prompt and reapplies the
        /// active application's device by calling the same handler the project event uses, so
        /// IgnoreActiveApplicationSwitching applies here too.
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
        #endregion UserControl

        #region IView / IEditor implementation
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void EnableVisibilityChangeNotification()
        {
            // Nothing to do here!
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Nothing needs to happen here yet!
        }

        /// <summary>
        /// Creates the chart dictionaries, tooltips and event subscriptions, then picks the device
        /// of the primary project's active application, if it has one.
        /// </summary>
        public void Initialize()
        {
            _chartControls = new Dictionary<int, PieChart>();
            _storageChartsByMountPoint = new Dictionary<string, StorageDeviceChart>();

            toolTipProvider.SetToolTip(linkLabelExOnlineNotification, "This device supports enhanced reporting when connected.");
            toolTipProvider.SetToolTip(linkLabelExUpdateNotification, "One of the applications on this device has been modified. Please build, generate code for, or download all applications on this device to ensure memory usage information is correct.");
            toolTipProvider.SetToolTip(linkLabelExRamWarningNotification, "Memory usage has exceeded 95% on a memory area that contains data and/or variables. If this memory area is also used for program execution you could potentially exceed the available memory.");
            toolTipProvider.SetToolTip(linkLabelExMemoryWarningNotification, "Memory usage has exceeded the capacity of one or more memory areas on this device.");

            // The debounce timer's handler is attached here rather than in the designer file;
            // DeferMonitorUpdate relies on it.
            _deferredUpdateTimer.Tick += OnDeferredUpdateTimer_Tick;

            SystemInstances.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            SystemInstances.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
            SystemInstances.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
            SystemInstances.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;

            SystemInstances.OnlineMgr.AfterDeviceLogin += OnlineMgr_AfterDeviceLogin;
            SystemInstances.OnlineMgr.AfterDeviceLogout += OnlineMgr_AfterDeviceLogout;

            SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched += Projects_AfterPrimaryProjectSwitched;
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                SystemInstances.Engine.Projects.PrimaryProject.ActiveApplicationChanged += PrimaryProject_ActiveApplicationChanged;
            }

            // The factory must exist before UpdateDeviceList below, because selecting a device
            // there reaches OnSelectedDeviceChanged, which creates providers through it.
            _monitoringProviderFactory =
                ComponentManager.Singleton.InstanceFactory.CreateInstance<IMonitoringProviderFactory>(
                    ObjectGuids.Mcs.ResourceMonitorFactory, new NewestVersionConstraint());

            UpdateProjectLoadedPrompt();
            UpdateDeviceList();
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            // An empty active application, or an object that is not an application, leaves the
            // selection UpdateDeviceList made (the first entry or none).
            if (primaryProject != null && primaryProject.ActiveApplication != Guid.Empty)
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, primaryProject.ActiveApplication).Object is IApplicationObject appObject)
                {
                    SelectDevice(appObject.DeviceGuid);
                }
            }
        }

        /// <summary>
        /// Visibility gates the notification timer; becoming visible with a selected device also
        /// refetches the online device.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            _visible = bVisible;
            StartNotificationTimer();
        }
        #endregion IView / IEditor implementation

        #region public methods
        /// <summary>
        /// Looks up the device object above the given application and selects it; if no device is
        /// found the selection is unchanged.
        /// </summary>
        public void SelectApplication(Guid applicationGuid)
        {
            IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(applicationGuid);

            if (deviceObject != null)
            {
                SelectDevice(deviceObject.MetaObject.ObjectGuid);
            }
        }
        #endregion public methods

        #region private events
        /// <summary>
        /// Only failures of the two commands the build loop issues set the abort flag; exceptions
        /// from other commands are ignored.
        /// </summary>
        private void CmdMan_CommandRaisedException(object sender, CommandExceptionEventArgs e)
        {
            if (e.CommandGuid == CommandGuids.Elrevia.BuildActiveApplicationCommand ||
                e.CommandGuid == CommandGuids.Elrevia.GenerateCodeForActiveApplicationCommand)
            {
                _abortUpdate = true;
            }
        }

        /// <summary>
        /// Setting SelectedDevice here is what triggers provider replacement; SelectDevice reaches
        /// this handler by setting SelectedItem.
        /// </summary>
        private void ComboBoxDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxDevices.SelectedIndex > -1 && comboBoxDevices.SelectedItem is ComboBoxEntry)
            {
                SelectedDevice = (comboBoxDevices.SelectedItem as ComboBoxEntry).Id;
            }
        }

        private void LinkLabelExOnlineNotification_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ConnectToDevice(SelectedDevice);
        }

        /// <summary>
        /// Commands act on the active application, so each application below the selected device is
        /// made active in turn, built and then code-generated; the loop stops at the first command
        /// that raised or left the application out of date. For applications A and B: A is built,
        /// checked, generated, checked, then B the same way. The originally active application is
        /// restored at the end.
        /// </summary>
        private void LinkLabelExUpdateNotification_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Guid activeApplicationGuid = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            IgnoreActiveApplicationSwitching = true;
            _abortUpdate = false;
            try
            {
                if (SystemInstances.Engine.CommandManager is ICommandManager12 cmdMan)
                {
                    cmdMan.CommandRaisedException += CmdMan_CommandRaisedException;

                    // Get all applications below this device and build them
                    IEnumerable<Guid> applicationGuids = ProjectHelper.FindAllObjectIdsBelow<IApplicationObject>(this.SelectedDevice, typeof(IDeviceObject), true);

                    foreach (Guid applicationGuid in applicationGuids)
                    {
                        SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = applicationGuid;

                        cmdMan.ExecuteCommand(CommandGuids.Elrevia.BuildActiveApplicationCommand, new string[0]);
                        // The check after building stops before code generation is attempted on an
                        // application that failed to build.
                        if (_abortUpdate || !ProjectHelper.IsApplicationUpToDate(applicationGuid))
                        {
                            break;
                        }

                        cmdMan.ExecuteCommand(CommandGuids.Elrevia.GenerateCodeForActiveApplicationCommand, new string[0]);
                        if (_abortUpdate || !ProjectHelper.IsApplicationUpToDate(applicationGuid))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the loop is shown with the host process name, without the
                // extension, as the caption.
                MessageBox.Show(ex.Message, Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The handler is removed in finally so an exception cannot leave it attached to
                // the command manager.
                if (SystemInstances.Engine.CommandManager is ICommandManager12 cmdMan)
                {
                    cmdMan.CommandRaisedException -= CmdMan_CommandRaisedException;
                }
                try
                {
                    // Restoring the original active application must not throw out of finally, so
                    // its errors are swallowed; the ignore flag is cleared only after it.
                    SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = activeApplicationGuid;
                }
                catch { }
                IgnoreActiveApplicationSwitching = false;
            }
        }

        /// <summary>
        /// Memory-provider changes are debounced without forcing; InnerUpdateMonitors still
        /// rebuilds the charts if the set of areas changed.
        /// </summary>
        private void MemoryAreaMonitoringProviderUsageChanged(object sender, EventArgs e)
        {
            DeferMonitorUpdate(false);
        }

        /// <summary>
        /// Lets the notification links wrap to the full view width, up to 66 pixels high each.
        /// </summary>
        private void MemoryMonitorView_SizeChanged(object sender, EventArgs e)
        {
            linkLabelExOnlineNotification.MaximumSize = new Size(Width, 66);
            linkLabelExUpdateNotification.MaximumSize = new Size(Width, 66);
            linkLabelExRamWarningNotification.MaximumSize = new Size(Width, 66);
            linkLabelExMemoryWarningNotification.MaximumSize = new Size(Width, 66);
        }

        /// <summary>
        /// The timer is stopped so it acts as a one-shot; the forced flag is read and cleared
        /// before updating, so the next burst of requests starts unforced.
        /// </summary>
        private void OnDeferredUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.Timer timer)
            {
                timer.Stop();
            }

            bool forced = _forcedDeferredUpdate;
            _forcedDeferredUpdate = false;

            UpdateMonitors(forced);
        }

        /// <summary>
        /// Only changes to device objects can alter the device list, so other objects are ignored
        /// here and in the three handlers below.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid))
            {
                UpdateDeviceListDeferred();
            }
        }

        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid))
            {
                UpdateDeviceListDeferred();
            }
        }

        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // For removals the type is checked on the event's meta object rather than on an object
            // guid.
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.MetaObject))
            {
                UpdateDeviceListDeferred();
            }
        }

        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid))
            {
                UpdateDeviceListDeferred();
            }
        }

        /// <summary>
        /// A login or logout of the selected device re-runs the non-timed check so the "connect"
        /// link can appear or disappear.
        /// </summary>
        private void OnlineMgr_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == _selectedDevice)
            {
                UpdateNotifications(false);
            }
        }

        private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == _selectedDevice)
            {
                UpdateNotifications(false);
            }
        }

        /// <summary>
        /// Follows the active application to its device; changes during the build loop are ignored,
        /// and a non-application object leaves the selection unchanged.
        /// </summary>
        private void PrimaryProject_ActiveApplicationChanged(IProject project)
        {
            if (IgnoreActiveApplicationSwitching) return;

            if (project.ActiveApplication != Guid.Empty)
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, project.ActiveApplication).Object is IApplicationObject appObject)
                {
                    SelectDevice(appObject.DeviceGuid);
                }
            }
        }

        /// <summary>
        /// Moves the ActiveApplicationChanged subscription from the old primary project to the new
        /// one, then refreshes the device list and the no-project prompt.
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

        /// <summary>
        /// Timed checks only refresh the update link; the online link is re-evaluated on device
        /// change, login and logout.
        /// </summary>
        private void TimerCheckNotifications_Tick(object sender, EventArgs e)
        {
            if (!_checkingNotifications)
            {
                UpdateNotifications(true);
            }
        }

        /// <summary>
        /// An empty guid does nothing; connection errors are shown in a message box instead of
        /// propagating to the link click.
        /// </summary>
        private static void ConnectToDevice(Guid deviceId)
        {
            try
            {
                if (deviceId != Guid.Empty)
                {
                    SystemInstances.OnlineMgr.GetOnlineDevice(deviceId).Connect();
                }
            }
            catch (Exception connEx)
            {
                MessageBox.Show(connEx.Message, Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion private events

        #region private methods
        /// <summary>
        /// Debounces chart updates: each call restarts the timer, so only a pause of one full
        /// interval (1500 ms from the designer) triggers UpdateMonitors. Three calls 500 ms apart
        /// yield one update 1500 ms after the last call.
        /// </summary>
        private void DeferMonitorUpdate(bool force)
        {
            _forcedDeferredUpdate |= force;
            if (_deferredUpdateTimer.Enabled)
            {
                _deferredUpdateTimer.Stop();
            }
            _deferredUpdateTimer.Start();
        }

        /// <summary>
        /// Rebuilds the chart controls only when needed: when forced, when the provider's area ids
        /// differ from the existing charts, or whenever a storage provider exists. Otherwise the
        /// existing charts are kept and UpdateMonitors only refreshes their values.
        /// </summary>
        private void InnerUpdateMonitors(bool force)
        {
            Dictionary<int, string> memoryAreas = null;
            if (_memoryAreaMonitoringProvider != null)
            {
                memoryAreas = _memoryAreaMonitoringProvider.GetAllMemoryAreas();
                // Compares key sets both ways: charts {1, 2} against areas {1, 3} gives {2} from
                // the first Except, so the charts are rebuilt.
                force |= _chartControls.Keys.Except(memoryAreas.Keys).Any() || memoryAreas.Keys.Except(_chartControls.Keys).Any();
            }
            if (_storageMonitoringProvider != null)
            {
                // Storage charts are keyed by mount point and are not compared, so a present
                // storage provider always causes a full rebuild.
                force = true;
            }

            if (force)
            {
                // Old charts are disposed and removed from both dictionaries and from the panel
                // before new ones are created, so no stale chart stays visible.
                foreach (PieChart control in _chartControls.Values)
                {
                    control.Dispose();
                }
                _chartControls.Clear();

                foreach (StorageDeviceChart chart in _storageChartsByMountPoint.Values)
                {
                    chart.OutputElement.Dispose();
                }
                _storageChartsByMountPoint.Clear();

                panelCharts.Controls.Clear();

                if (_memoryAreaMonitoringProvider != null)
                {
                    // Reuses the area list fetched above when there is one, so the provider is
                    // asked only once.
                    if (memoryAreas is null)
                    {
                        memoryAreas = _memoryAreaMonitoringProvider.GetAllMemoryAreas();
                    }

                    foreach (int areaType in memoryAreas.Keys)
                    {
                        PieChart chart = new PieChart();
                        // One chart per area id, in the provider's key order; UpdateMonitors fills
                        // in values afterwards.
                        _chartControls.Add(areaType, chart);

                        panelCharts.Controls.Add(chart);
                        // Bringing each Top-docked chart to the front places it below the charts
                        // already docked, so charts stack top to bottom in creation order.
                        chart.Dock = DockStyle.Top;
                        chart.BringToFront();
                        chart.PerformLayout();
                    }
                }

                if (_storageMonitoringProvider != null)
                {
                    // Storage charts are added after the memory charts, so they appear below them.
                    StorageDeviceUsage[] usages = _storageMonitoringProvider.GetUsage().ToArray();
                    foreach (StorageDeviceUsage usage in usages)
                    {
                        PieChart chart = new PieChart();
                        StorageDeviceChart storageChart = new StorageDeviceChart(usage, chart);

                        // The chart's Tag holds its wrapper, linking the control back to its
                        // usage.
                        chart.Tag = storageChart;

                        // The indexer is used, so a later usage with the same mount point replaces
                        // the earlier entry in the dictionary.
                        _storageChartsByMountPoint[storageChart.Usage.MountPoint] = storageChart;

                        panelCharts.Controls.Add(chart);
                        chart.Dock = DockStyle.Top;
                        chart.BringToFront();
                        chart.PerformLayout();
                    }
                }
            }

            // Runs even without a rebuild, so the panel's auto-size and scrolling follow any size
            // changes.
            panelCharts.PerformLayout();
        }

        /// <summary>
        /// Decides whether connecting would add information: providers that require a connection
        /// give false, enhanced-when-online and offline providers give true, and unknown
        /// requirement values fall to the Offline branch, which also gives true. A null provider
        /// gives false.
        /// </summary>
        private static bool IsBetterOnline(IMonitoringProvider provider)
        {
            if (provider == null)
                return false;
            switch (provider.OnlineRequirement)
            {
                case OnlineRequirement.Online:
                    return false;
                case OnlineRequirement.OnlineEnhanced:
                    return true;
                default:
                case OnlineRequirement.Offline:
                    return true;
            }

        }

        /// <summary>
        /// A memory area counts as RAM if it carries the Data or the Memory flag; only such areas
        /// get the 95% warning.
        /// </summary>
        private bool IsRam(DataSegmentFlagsEx memoryAreaType)
        {
            return memoryAreaType.HasFlag(DataSegmentFlagsEx.Data) || memoryAreaType.HasFlag(DataSegmentFlagsEx.Memory);
        }

        /// <summary>
        /// Tears down both old providers and their event handlers, then creates new ones for a
        /// non-empty device. The factory may return null for either, and each is subscribed only if
        /// present. The forced update runs even for an empty device, which clears all charts.
        /// </summary>
        private void OnSelectedDeviceChanged()
        {
            if (_memoryAreaMonitoringProvider != null)
            {
                _memoryAreaMonitoringProvider.MemoryAreaUpdated -= MemoryAreaMonitoringProviderUsageChanged;
                _memoryAreaMonitoringProvider.Dispose();
                _memoryAreaMonitoringProvider = null;
            }

            if (_storageMonitoringProvider != null)
            {
                _storageMonitoringProvider.StorageUsageUpdated -= OnStorageUsageUpdated;
                _storageMonitoringProvider.Dispose();
                _storageMonitoringProvider = null;
            }

            if (SelectedDevice != Guid.Empty)
            {
                _memoryAreaMonitoringProvider = MonitoringProviderFactory.CreateMemoryMonitoringProvider(SelectedDevice, true);
                if (_memoryAreaMonitoringProvider != null)
                {
                    _memoryAreaMonitoringProvider.MemoryAreaUpdated += MemoryAreaMonitoringProviderUsageChanged;
                }

                _storageMonitoringProvider = MonitoringProviderFactory.CreateStorageMonitoringProvider(SelectedDevice);
                if (_storageMonitoringProvider != null)
                {
                    _storageMonitoringProvider.StorageUsageUpdated += OnStorageUsageUpdated;
                }
            }
            UpdateMonitors(true);
        }

        private void OnStorageUsageUpdated(object sender, EventArgs e)
        {
            // Storage updates are forced because storage charts are always rebuilt anyway.
            DeferMonitorUpdate(true);
        }

        private void OnUpdateNotifications(bool timedUpdate)
        {
            // Only check for an online notification if we are updating for a reason other than the timer.
            if (!timedUpdate)
            {
                // The connect link shows only while offline and when at least one provider would
                // benefit from a connection.
                linkLabelExOnlineNotification.Visible = !IsDeviceOnline &&
                    (IsBetterOnline(_memoryAreaMonitoringProvider) || IsBetterOnline(_storageMonitoringProvider));
            }

            // The update link shows when the memory provider reports its data as not up to date;
            // without a memory provider it is hidden.
            linkLabelExUpdateNotification.Visible = _memoryAreaMonitoringProvider != null && !_memoryAreaMonitoringProvider.IsUpToDate;
        }

        /// <summary>
        /// Setting SelectedItem raises SelectedIndexChanged, which sets SelectedDevice; an unknown
        /// guid falls back to the first entry, and an empty list leaves the selection unchanged.
        /// </summary>
        private void SelectDevice(Guid deviceGuid)
        {
            foreach (ComboBoxEntry entry in comboBoxDevices.Items)
            {
                if (entry.Id == deviceGuid)
                {
                    comboBoxDevices.SelectedItem = entry;
                    return;
                }
            }

            // We couldn't find the guid in the dropdown. Select the first available entry
            if (comboBoxDevices.Items.Count > 0)
            {
                comboBoxDevices.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs the notification timer only while the view is visible and a device is selected, and
        /// refreshes the online device each time it starts.
        /// </summary>
        private void StartNotificationTimer()
        {
            if (_visible && _selectedDevice != Guid.Empty)
            {
                _onlineDevice = SystemInstances.OnlineMgr.GetOnlineDevice(_selectedDevice);
                timerCheckNotifications.Start();
            }
            else
            {
                timerCheckNotifications.Stop();
            }
        }

        /// <summary>
        /// Rebuilds the device list from the primary project and tries to keep the previous
        /// selection. The selection is first set to empty, which tears down providers and clears
        /// charts; reselecting the same device afterwards counts as a change, so its providers are
        /// recreated.
        /// </summary>
        private void UpdateDeviceList()
        {
            Guid selectedDevice = SelectedDevice;

            SelectedDevice = Guid.Empty;
            comboBoxDevices.Items.Clear();
            List<ComboBoxEntry> newEntries = new List<ComboBoxEntry>();

            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                try
                {
                    foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(SystemInstances.Engine.Projects.PrimaryProject.Handle))
                    {
                        IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid);
                        // Only named device objects are considered; a device is listed if any of
                        // its device properties has one of the two identification types below.
                        if (ProjectHelper.IsObjectOfType<IDeviceObject>(metaObject) && metaObject.Name != "<Empty>")
                        {
                            bool deviceAdded = false;
                            foreach (IObjectProperty objectProperty in metaObject.Properties)
                            {
                                if (objectProperty is IDeviceProperty deviceProperty)
                                {
                                    int deviceIdentifier = deviceProperty.DeviceIdentification.Type;
                                    if (deviceIdentifier == 4096 ||
                                        deviceIdentifier == 4102)
                                    {
                                        newEntries.Add(new ComboBoxEntry(metaObject.Name, metaObject.ObjectGuid));
                                        deviceAdded = true;
                                    }
                                }
                                // Stops at the first matching property so each device is added at
                                // most once.
                                if (deviceAdded)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (InvalidProjectHandleException)
                {
                    // If our handle is invalidated just clear out the device list
                    newEntries.Clear();
                }
            }

            // With no devices the combo box is hidden and the selection stays empty, so no charts
            // are shown.
            if (newEntries.Count == 0)
            {
                comboBoxDevices.Visible = false;
            }
            else
            {
                comboBoxDevices.Visible = true;
                comboBoxDevices.Items.AddRange(newEntries.ToArray());
                SelectDevice(selectedDevice);

                // The combo box was just cleared and refilled, so the selection is checked again
                // here and defaults to the first entry.
                if (comboBoxDevices.SelectedIndex < 0)
                {
                    comboBoxDevices.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Coalesces bursts of device-object events into one refresh. The first caller raises the
        /// counter from 0 to 1 and starts a worker; other callers undo their increment at once
        /// while that worker is pending. The worker waits on the event with a one-second timeout,
        /// then calls UpdateDeviceList on the UI thread through Invoke, unless the control is
        /// disposing, disposed or has no handle. Exceptions are swallowed and the counter is always
        /// decremented.
        /// </summary>
        private void UpdateDeviceListDeferred()
        {
            _updateDevicesResetEvent.Reset();

            if (Interlocked.Increment(ref _isUpdatingDevices) == 1)
            {
                new Thread(delegate ()
                {
                    while (_updateDevicesResetEvent.WaitOne(1000))
                    {
                        _updateDevicesResetEvent.Set();
                    }

                    try
                    {
                        if (!(Disposing || IsDisposed || !IsHandleCreated))
                        {
                            Invoke(new Action(UpdateDeviceList));
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        Interlocked.Decrement(ref _isUpdatingDevices);
                    }
                }).Start();
            }
            else
            {
                Interlocked.Decrement(ref _isUpdatingDevices);
            }
        }

        /// <summary>
        /// Refreshes chart values after InnerUpdateMonitors has decided whether to rebuild, and
        /// sets the two warning links from this pass. Areas with a total usage of -1 or less are
        /// skipped and keep whatever their chart already shows.
        /// </summary>
        private void UpdateMonitors(bool force)
        {
            InnerUpdateMonitors(force);

            bool backgroundSet = false;
            bool areaOverrun = false;
            foreach (int memoryAreaType in _chartControls.Keys)
            {
                if ((_memoryAreaMonitoringProvider != null) && (_memoryAreaMonitoringProvider.GetTotalUsage(memoryAreaType) > (-1)))
                {
                    IDictionary<string, IDictionary<string, int>> itemizedMemoryAreaUsage =
                        _memoryAreaMonitoringProvider.GetItemizedUsage(memoryAreaType);

                    PieChart pieChart = _chartControls[memoryAreaType];

                    pieChart.Maximum = _memoryAreaMonitoringProvider.GetCapacity(memoryAreaType);
                    pieChart.Text = _memoryAreaMonitoringProvider.GetName(memoryAreaType);
                    pieChart.Value = _memoryAreaMonitoringProvider.GetTotalUsage(memoryAreaType);

                    // Overrun is checked before the RAM rule, so an overrun area never also sets
                    // the 95% warning. With float division, zero capacity and positive usage give
                    // infinity, which counts as overrun; zero over zero gives NaN, which fails
                    // both comparisons.
                    if (((float)_memoryAreaMonitoringProvider.GetTotalUsage(memoryAreaType)) /
                        ((float)_memoryAreaMonitoringProvider.GetCapacity(memoryAreaType)) > 1.0f)
                    {
                        areaOverrun = true;
                    }
                    else if (IsRam((DataSegmentFlagsEx)_memoryAreaMonitoringProvider.GetMemoryAreaType(memoryAreaType)))
                    {
                        // Example: usage 980 of capacity 1000 is a ratio of 0.98, not an overrun;
                        // for a RAM area 98 exceeds the cap of 95, so the RAM warning is shown.
                        pieChart.PercentageCap = 95;

                        if ((((float)_memoryAreaMonitoringProvider.GetTotalUsage(memoryAreaType)) /
                            ((float)_memoryAreaMonitoringProvider.GetCapacity(memoryAreaType)) * 100.0f) >
                            _chartControls[memoryAreaType].PercentageCap)
                        {
                            backgroundSet = true;
                        }
                    }

                    // Slice labels use the segment type alone when one module reports usage, and
                    // "segment (module)" when several do, e.g. "Code (M1)" and "Code (M2)".
                    Dictionary<string, long> values = new Dictionary<string, long>();
                    if (itemizedMemoryAreaUsage.Count > 0)
                    {
                        foreach (string moduleName in itemizedMemoryAreaUsage.Keys)
                        {
                            foreach (string segmentType in itemizedMemoryAreaUsage[moduleName].Keys)
                            {
                                string val = segmentType;
                                if (itemizedMemoryAreaUsage.Count > 1)
                                {
                                    val = $"{val} ({moduleName})";
                                }
                                int size = itemizedMemoryAreaUsage[moduleName][segmentType];
                                values.Add(val, size);
                            }
                        }
                    }

                    pieChart.SetValues(values);
                }
            }

            // Each storage usage goes to the chart with the same mount point; usages without a
            // chart are ignored.
            if (_storageMonitoringProvider != null)
            {
                StorageDeviceUsage[] usages = _storageMonitoringProvider.GetUsage().ToArray();

                foreach (StorageDeviceUsage usage in usages)
                {
                    StorageDeviceChart chart;
                    if (_storageChartsByMountPoint.TryGetValue(usage.MountPoint, out chart))
                    {
                        chart.Update(usage);
                    }
                }
            }

            // Both warnings are recomputed on every pass, so they clear once no area meets their
            // condition.
            linkLabelExRamWarningNotification.Visible = backgroundSet;
            linkLabelExMemoryWarningNotification.Visible = areaOverrun;
        }

        /// <summary>
        /// Brackets the check with the flag that TimerCheckNotifications_Tick reads, so a tick
        /// during a check is skipped.
        /// </summary>
        private void UpdateNotifications(bool timedUpdated)
        {
            _checkingNotifications = true;
            OnUpdateNotifications(timedUpdated);
            _checkingNotifications = false;
        }

        /// <summary>
        /// The prompt is anchored to the full view, so bringing it to the front covers the other
        /// controls while no project is loaded.
        /// </summary>
        private void UpdateProjectLoadedPrompt()
        {
            labelExNoProjectLoaded.Visible = SystemInstances.Engine.Projects.PrimaryProject == null;
            if (labelExNoProjectLoaded.Visible)
            {
                labelExNoProjectLoaded.BringToFront();
            }
        }
        #endregion private methods

        #region IView properties
        public Icon LargeIcon => SmallIcon;

        public Icon SmallIcon => Resources.ram;

        public string Caption => Resources.ResourceMonitorCommandName;

        public Control Control => this;

        public DockingPosition DefaultDockingPosition => DockingPosition.Float;

        public string Description => Resources.ResourceMonitorDescription;

        /// <summary>
        /// A new one-element array is returned on each read; this control is the only pane.
        /// </summary>
        public Control[] Panes => new Control[] { this };

        public DockingPosition PossibleDockingPositions => DockingPosition.Control | DockingPosition.Left | DockingPosition.Bottom | DockingPosition.Right | DockingPosition.Top | DockingPosition.Float;
        #endregion IView properties

        #region Sub classes
        /// <summary>
        /// Pairs one storage usage snapshot with the pie chart that displays it; the constructor
        /// draws it at once.
        /// </summary>
        private class StorageDeviceChart
        {
            public StorageDeviceChart(StorageDeviceUsage usage, PieChart chart)
            {
                Usage = usage;
                OutputElement = chart;
                Update(Usage);
            }

            public StorageDeviceUsage Usage { get; private set; }
            public PieChart OutputElement { get; }

            /// <summary>
            /// A null usage keeps the previous snapshot and just redraws it. The chart value is the
            /// sum of all item sizes: items of 10 and 20 give 30. If two items share a name, the
            /// slice shows the later size, but both sizes count toward the total.
            /// </summary>
            public void Update(StorageDeviceUsage usage)
            {
                if (usage != null)
                {
                    Usage = usage;
                }

                OutputElement.Maximum = Usage.Capacity;
                OutputElement.Text = Usage.MountPoint;

                long cumulativeUsage = 0;

                Dictionary<string, long> values = new Dictionary<string, long>();
                foreach (StorageDeviceUsageItem item in Usage.Usage)
                {
                    values[item.Name] = item.Size;
                    cumulativeUsage += item.Size;
                }

                OutputElement.Value = cumulativeUsage;
                OutputElement.SetValues(values);
            }
        }
        #endregion Sub classes
    }
}

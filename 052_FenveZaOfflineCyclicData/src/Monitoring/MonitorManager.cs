/*
 * Runs one background polling loop that groups monitoring by comms address. Callers ask for a
 * typed sub-monitor on a project object; the manager resolves that object to a device address,
 * reuses or creates one AddressMonitor for it, and gives it a ProcessInfo schedule. The worker
 * thread picks the address monitors that are due, sends their ECMP requests one at a time, and
 * blocks on an event after each accepted send until the response callback, a release or a stop
 * signals it. It then reschedules each monitor, backing off when comms fail. _monitors and
 * _processInfos are shared by the calling thread, the worker and the response callback, and both
 * are guarded by locking _monitors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Comms.Trips;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Manager class for the global monitoring thread.
    /// </summary>
    [TypeGuid("{F9D08CFD-AC0A-4A25-B047-499FC6CFCE4A}")]
    public class MonitorManager : BackgroundWorker, IMonitorManager
    {
        /// <summary>
        /// Scheduling entry per address monitor. The worker only polls monitors that have an entry
        /// here, so a monitor removed from this map is skipped even if it is still mid-cycle.
        /// </summary>
        private readonly Dictionary<AddressMonitor, ProcessInfo> _processInfos;

        /// <summary>
        /// Poll cycle length set by StartMonitoring. It is also the base interval given to each new
        /// ProcessInfo, so monitors added before the first start take the value held at that
        /// moment.
        /// </summary>
        private TimeSpan _period;

        /// <summary>
        /// One AddressMonitor per resolved comms address. This list is also the lock object for
        /// both collections.
        /// </summary>
        private readonly List<AddressMonitor> _monitors = new List<AddressMonitor>();

        /// <summary>
        /// Signalled when an asynchronous reply arrives, a monitor is released, or monitoring
        /// stops. The worker waits on it with no timeout, so each accepted send must be matched by
        /// a Set.
        /// </summary>
        private readonly AutoResetEvent _commsResponseWait = new AutoResetEvent(false);
        /// <summary>
        /// Lets StopMonitoring cut short the worker's idle or end-of-cycle delay instead of waiting
        /// out the period.
        /// </summary>
        private readonly AutoResetEvent _pollPeriodWait = new AutoResetEvent(false);
        /// <summary>
        /// Read by the worker through ProcessRequests; while true, the loop only sleeps one period
        /// at a time.
        /// </summary>
        private bool _paused;

        /// <inheritdoc/>
        public bool IsMonitoring { get { return this.IsBusy; } }

        /// <inheritdoc/>
        public MonitorManager()
        {
            // Needed for CancelAsync in StopMonitoring; without it CancellationPending would never
            // become true.
            this.WorkerSupportsCancellation = true;
            this.WorkerReportsProgress = false;
            this._processInfos = new Dictionary<AddressMonitor, ProcessInfo>();
        }

        /// <inheritdoc/>
        public TMonitor RequestMonitor<TMonitor>(IMetaObject meta) where TMonitor : class
        {
            // A null meta or no monitor list yields the default (null) result at the end.
            if (this._monitors != null && meta != null)
            {
                // Taken from the requested object itself, not from the resolved device, and passed
                // to a newly created AddressMonitor only.
                var isOnlineConfigDevice = meta.Object is ILinkDevice linkDevice && linkDevice.DeviceCapabilities.DownloadMode == DownloadMode.Ecmp;

                // Device resolution: the object itself if it is a device, otherwise the nearest
                // device above it. If that device cannot be talked to directly, the device to read
                // through is used instead.
                IDeviceObject device = null;
                if (meta.Object is IDeviceObject)
                {
                    device = meta.Object as IDeviceObject;
                }
                else
                {
                    device = meta.FindObjectAbove<IDeviceObject>();
                    if (device != null && !device.AllowsDirectCommunication)
                    {
                        device = device.GetParentToRead<IDeviceObject>();
                    }
                }

                if (device != null)
                {
                    CommsAddress address;
                    Protocol protocol;
                    // Objects with no resolvable address (no CT address on the device or the
                    // device above) get no monitor.
                    if (GetDeviceAddress(device, out address, out protocol))
                    {
                        // if it a drive controller device (0:0) we actually want to talk to the parent module
                        if (address.OptionAddressAsInteger == 0)
                        {
                            // Is of the required type
                            if (typeof(TMonitor) == typeof(IDeviceMonitor) || typeof(TMonitor) == typeof(ILinkMonitor))
                            {
                                //get the slot number from Drive (eg Node) and set monitor's slots same as project device
                                var driveslot = ProjectHelper.FindAllObjectsBelow<ISlotDeviceObject>(device.MetaObject.ObjectGuid)?.Count() ?? 4;
                                // Example: a drive with 3 slot devices below it is addressed at
                                // option 3 + 1 = 4. If the search returns null, the slot count is
                                // taken as 4, giving 5. ReleaseMonitor repeats this so it finds
                                // the same monitor.
                                address = new CommsAddress(address, driveslot + 1); 
                            }
                        }

                        // if it's a trip monitor at the node level, we want to talk to module 0:0
                        if (typeof(TMonitor) == typeof(ITripManager) && address.OptionAddressAsInteger > 0)
                        {
                            // Trip managers requested below the node are redirected to option 0,
                            // so they share one address monitor per node.
                            address = new CommsAddress(address, 0);
                        }



                        // do we have existing monitor?
                        var existingMonitor = this._monitors.FirstOrDefault(m => m.Equals(address));
                        // The same address always maps to a single AddressMonitor, so several
                        // sub-monitors share one comms user and one schedule.
                        if (existingMonitor == null)
                        {
                            // we don't hold a connection to the device with the address we want,
                            // so create a new one.
                            existingMonitor = new AddressMonitor(protocol, address, isOnlineConfigDevice); // Pass the flag so the monitor knows how to power off the drive
                            // Subscribed before the monitor is added, so the worker cannot send on
                            // it before replies are routed back.
                            existingMonitor.CommsUser.Response += this.OnAsyncCommsResponse;
                            lock (this._monitors)
                            {
                                this._monitors.Add(existingMonitor);
                                // Gives the new monitor a ProcessInfo due immediately, so it is
                                // picked up on the next worker cycle.
                                this.UpdateProcessInfos();
                            }
                        }

                        // The typed sub-monitor is created or looked up by the address monitor
                        // itself.
                        return existingMonitor.RequestMonitor<TMonitor>(meta);
                    }
                }
            }

            // Reached when meta is null, no device is found, or the device has no address.
            return default(TMonitor);
        }

        /// <summary>
        /// Prefers the device's own CT address. Otherwise it takes the CT address of the device
        /// above and puts this device's slot into it. It returns false, with both outputs null,
        /// when neither exists.
        /// </summary>
        private static bool GetDeviceAddress(IDeviceObject device, out CommsAddress address, out Protocol protocol)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            if (device.CommunicationSettings.Address is ICTDeviceAddress)
            {
                var ctAddress = (ICTDeviceAddress)device.CommunicationSettings.Address;
                address = ctAddress.CreateCommsAddress();
                protocol = ctAddress.CreateCommsProtocol();
                return true;
            }

            // Fallback for slot devices, which carry no CT address of their own.
            var ctDevice = ((IDeviceObject)device).FindObjectAbove<IDeviceObject>();
            if (ctDevice != null)
            {
                var ctAddress = ctDevice.CommunicationSettings.Address as ICTDeviceAddress;
                if (ctAddress != null)
                {
                    protocol = ctAddress.CreateCommsProtocol();
                    // The slot is taken from the device being resolved, not from the parent whose
                    // address is used.
                    address = new CommsAddress(ctAddress.CreateCommsAddress(), GetSlot(device));

                    return true;
                }
            }

            //this device doesn't have an address (it's an IECDevice, or an ECM, or an ECM API)
            address = null;
            // Callers must check the return value before using either output.
            protocol = null;
            return false;
        }

        /// <summary>
        /// Throws on null; the slot is looked up from the object's meta object.
        /// </summary>
        private static int GetSlot(IObject device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            return CommsAddressHelper.GetSlot(device.MetaObject);
        }

        /// <summary>
        /// Pause the link monitor. Apply when modifying project
        /// </summary>
        public void Pause()
        {
            // Only takes effect while the worker runs, so pausing an idle manager does not leave a
            // paused flag behind for the next start.
            if (IsMonitoring)
                _paused = true;
        }

        /// <summary>
        /// Resume running link monitor.
        /// </summary>
        public void Resume()
        {
            // The worker notices this on its next wait timeout, up to one period later.
            _paused = false;
        }

        /// <inheritdoc/>
        public bool ReleaseMonitor<TMonitor>(IMetaObject meta, TMonitor monitor)
            where TMonitor : class
        {
            // when closing the project.
            if (Engine.Projects.PrimaryProject == null)
            {
                // With no primary project left, the whole worker is stopped and every address
                // monitor is disposed during its cleanup, whichever monitor was passed.
                StopMonitoring();
                return true;
            }

            // specific monitor has been released
            IDeviceObject device = null;
            if (meta.Object is IDeviceObject)
            {
                device = (IDeviceObject)meta.Object;
            }
            else
            {
                device = meta.FindObjectAbove<IDeviceObject>();
                if (device != null && !device.AllowsDirectCommunication)
                {
                    device = device.GetParentToRead<IDeviceObject>();
                }
            }


            if (device != null)
            {
                // The protocol is not needed here; only the address is needed to find the monitor.
                if (GetDeviceAddress(device, out var ctAddress, out _))
                {
                    // The address is found and adjusted as RequestMonitor does, so the monitor
                    // created there is found.
                    if (ctAddress.OptionAddressAsInteger == 0 && (monitor is IDeviceMonitor || monitor is ILinkMonitor))
                    {
                        ctAddress = new CommsAddress(ctAddress, (ProjectHelper.FindAllObjectsBelow<ISlotDeviceObject>(device.MetaObject.ObjectGuid)?.Count() ?? 4) + 1);
                    }

                    if (monitor is ITripManager && ctAddress.OptionAddressAsInteger > 0)
                    {
                        ctAddress = new CommsAddress(ctAddress, 0);
                    }

                    var existingMonitor = this._monitors.FirstOrDefault(m => m.Equals(ctAddress));
                    if (existingMonitor != null)
                    {
                        existingMonitor.ReleaseMonitor<TMonitor>(monitor);

                        // The address monitor is dropped with its ProcessInfo entry once its last
                        // sub-monitor is released, and its connection is closed. The worker's wait
                        // is released, as a reply still awaited on that connection will not come.
                        if (!existingMonitor.HasMonitors)
                        {
                            lock (this._monitors)
                            {
                                this._monitors.Remove(existingMonitor);
                                this._processInfos.Remove(existingMonitor);
                            }
                            existingMonitor.CommsUser.Response -= this.OnAsyncCommsResponse;
                            existingMonitor.Dispose();
                            this._commsResponseWait.Set();
                        }

                        // True means a matching address monitor was found, even if it still holds
                        // other sub-monitors.
                        return true;
                    }
                }
            }

            //meta didn't match an existing monitor
            return false;
        }

        /// <inheritdoc/>
        public bool StartMonitoring(TimeSpan period)
        {
            // A second call while running changes neither the period nor the paused state.
            if (!this.IsMonitoring)
            {
                this._period = period;
                this._paused = false;
                try
                {
                    // Any exception from starting the worker is swallowed; the return value below,
                    // which reads IsBusy, then reports whether the worker started.
                    this.RunWorkerAsync();
                }
                catch (Exception)
                {
                }

                // Raised even when the start did not take, so listeners should read IsMonitoring.
                MonitorStateChanged?.Invoke(this, System.EventArgs.Empty);                
            }

            return this.IsMonitoring;
        }

        /// <inheritdoc/>
        public bool StopMonitoring()
        {
            // Cancellation is requested first, then both waits are released, so the worker wakes
            // from either a reply wait or a period wait and sees CancellationPending.
            this.CancelAsync();
            this._commsResponseWait.Set();
            this._pollPeriodWait.Set();

            // Pumps messages while waiting, because a BackgroundWorker started from a UI thread
            // clears IsBusy through a completion posted back to that thread. Blocking it without
            // pumping would keep IsBusy true.
            while (this.IsBusy)
            {
                Application.DoEvents();
            }

            MonitorStateChanged?.Invoke(this, System.EventArgs.Empty);
            return true;
        }

        /// <inheritdoc/>
        public event EventHandler MonitorStateChanged;

        /// <summary>
        /// Requests go out only while not cancelling, not paused, and with a project open. This is
        /// re-checked before each monitor and each request so a stop or pause takes effect
        /// mid-cycle.
        /// </summary>
        private bool ProcessRequests => !this.CancellationPending && !this._paused && Engine.Projects.PrimaryProject != null;


        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // Only names the pool thread if it has no name yet, since a thread's name can be set
            // only once.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "Link Monitoring Thread";
            }

            // Ends only on cancellation; pausing or closing the project just idles the loop.
            while (!this.CancellationPending)
            {
                // if requests are not being processed, delay for fixed period
                if (!ProcessRequests)
                {
                    // Idle wait of one period, cut short by StopMonitoring setting
                    // _pollPeriodWait.
                    _pollPeriodWait.WaitOne(this._period);
                }
                else
                {
                    // processes in order of their monitor instance
                    var wantToProcess = this.GetMonitorsToProcess();

                    // Times the whole pass so the closing delay keeps the cycle near one period.
                    var sw = Stopwatch.StartNew();

                    foreach (var monitor in wantToProcess)
                    {
                        // Breaking here leaves the remaining monitors unscheduled; they stay due
                        // and are processed first next time.
                        if (!ProcessRequests)
                            break;

                        var user = monitor.CommsUser;

                        // process any ECMP requests
                        foreach (var request in monitor.GetRequests(monitor.RtmoeVersion))
                        {
                            if (!ProcessRequests)
                                break;

                            // Set only when the comms user accepted the request. A rejected send
                            // is not waited on, because no reply event would follow.
                            bool asyncCall = false;

                            // Requests are dispatched by runtime type to the matching comms call.
                            // Request types not listed here are skipped without a send.
                            if (request is ECMPReadWithTypeRequest)
                            {
                                var status = user.ReadWithType(monitor.Address, request as ECMPReadWithTypeRequest);
                                asyncCall = status == T_STATUS.TS_NO_ERROR;
                            }
                            else if (request is ECMPCyclicLinkRequestBase)
                            {
                                // Legacy devices take the original cyclic link call; all others
                                // take the second form.
                                if (monitor.LegacyDevice)
                                {
                                    var status = user.CyclicLink(monitor.Address, request as ECMPCyclicLinkRequestBase);
                                    asyncCall = status == T_STATUS.TS_NO_ERROR;
                                }
                                else
                                {
                                    var status = user.CyclicLink2(monitor.Address, request as ECMPCyclicLinkRequestBase);
                                    asyncCall = status == T_STATUS.TS_NO_ERROR;
                                }
                            }
                            else if (request is EcmpSyncInfoGetRequest)
                            {
                                var status = user.GetSyncInfo(monitor.Address, request as ECMPSyncInfoRequest);
                                asyncCall = status == T_STATUS.TS_NO_ERROR;
                            }
                            else if (request is ECMPDiagnosticRequest)
                            {
                                var status = user.GetDiagnostics(monitor.Address, request as ECMPDiagnosticRequest);
                                asyncCall = status == T_STATUS.TS_NO_ERROR;
                            }
                            else if (request is ECMPIdentifyRequest)
                            {
                                var status = user.Identify(monitor.Address, request as ECMPIdentifyRequest);
                                asyncCall = status == T_STATUS.TS_NO_ERROR;
                            }

                            // Only one request per address is in flight at a time; the next is not
                            // sent until a reply or a release/stop signal arrives.
                            if (asyncCall)
                            {
                                this._commsResponseWait.WaitOne();
                            }

                            // Once a reply leaves the monitor out of Ok state, its remaining
                            // requests are dropped for this pass.
                            if (monitor.CommsState != CommsState.Ok)
                                break;
                        }

                        // increment the wait and move on
                        this.UpdateProcessInfo(monitor);
                    }

                    //apply overall delay
                    sw.Stop();

                    // Example: a 500 ms period and a 120 ms pass give a 380 ms wait. A pass of 500
                    // ms or more starts the next one at once.
                    long msToWait = (long)this._period.TotalMilliseconds - sw.ElapsedMilliseconds;
                    if (msToWait > 0)
                    {
                        _pollPeriodWait.WaitOne((int)msToWait);
                    }
                }
            }

            //cleanup
            List<AddressMonitor> monitors;
            // Runs after cancellation. Monitors are copied under the lock and disposed outside it,
            // then both collections are emptied, so a later start begins with no address monitors.
            lock (this._monitors)
            {
                monitors = this._monitors.ToList();
            }

            foreach (var monitor in monitors)
            {
                // Unsubscribed before disposal so a late reply cannot reach a disposed monitor.
                monitor.CommsUser.Response -= OnAsyncCommsResponse;
                monitor.Dispose();
            }
            lock (this._monitors)
            {
                this._monitors.Clear();
                this._processInfos.Clear();
            }
        }

        /// <summary>
        /// Disposes the address monitors still held after the base worker is disposed; the list is
        /// copied under the lock first.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (_monitors != null)
            {
                IList<AddressMonitor> monitors;
                
                lock (this._monitors)
                {
                    monitors = _monitors.ToList();
                }

                foreach (var monitor in monitors)
                {
                    monitor.Dispose();
                }
            }
        }

        /// <param name="monitor">The monitor to update Process Info for</param>
        private void UpdateProcessInfo(AddressMonitor monitor)
        {
            // Skips monitors whose entry ReleaseMonitor removed during the pass. A failed comms
            // state stretches that monitor's next wait.
            lock (this._monitors)
            {
                if (this._processInfos.ContainsKey(monitor))
                {
                    this._processInfos[monitor].Processed(monitor.CommsState == CommsState.Ok);
                }
            }
        }

        /// <summary>
        /// Returns address monitors whose ProcessAt has passed and that still have sub-monitors.
        /// </summary>
        private IEnumerable<AddressMonitor> GetMonitorsToProcess()
        {
            // The ToList is done before the sub-monitor filter, so ProcessAt is read only once per
            // cycle. It is taken under the lock that RequestMonitor adds entries under.
            lock (this._monitors)
            {
                // The sub-monitor filter is deferred, so it is evaluated by the worker's foreach
                // after the lock is released.
                return
                    this._processInfos.Where(processInfo => processInfo.Value.ProcessAt <= DateTime.Now)
                        .Select(processInfo => processInfo.Key).ToList().Where(m => m.SubMonitors.Any());
            }
        }

        /// <summary>
        /// Adds a ProcessInfo for each monitor that lacks one; existing schedules are left as they
        /// are.
        /// </summary>
        private void UpdateProcessInfos()
        {
            List<AddressMonitor> monitors;
            lock (this._monitors)
            {
                monitors = this._monitors.ToList();
            }

            foreach (var monitor in monitors)
            {
                if (!this._processInfos.ContainsKey(monitor))
                    this._processInfos.Add(monitor, new ProcessInfo(this._period));
            }
        }

        /// <summary>
        /// Routes a reply to the address monitor that owns the replying comms user. A reply for a
        /// monitor already removed is ignored.
        /// </summary>
        private void OnAsyncCommsResponse(ASynchronousCommsUser user, object response, T_RESPONSE_STATUS status)
        {
            if (!this.CancellationPending)
            {
                AddressMonitor monitor;
                lock (this._monitors)
                {
                    monitor = this._monitors.FirstOrDefault(m => m.CommsUser == user);
                }
                monitor?.ProcessResponse(response, status);
            }
            // Signalled even during cancellation or for an unknown user, so the worker is never
            // left waiting.
            _commsResponseWait.Set();
        }

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name on the caller's thread.
        /// </summary>
        [Properties.NotifyPropertyChangedInvocator]
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

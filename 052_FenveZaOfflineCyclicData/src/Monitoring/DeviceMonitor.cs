/*
 * Polls one project device's status over the comms server, and keeps a set of per-link monitors
 * whose requests and responses go through this monitor. Each poll, GetRequests builds device-level
 * requests for the given RtmoeVersion scheme, asking only for values whose RequestValue is set,
 * and then adds every link monitor's own requests. ProcessResponse sorts each reply by type and
 * writes the fields into the OnlineValue fields, or passes cyclic-link replies to the link monitor
 * whose key matches. The link monitor dictionary is shared between GetLinkMonitor and the polling
 * path, so it is always read through a locked copy. The read-with-type path requires the reply
 * values to come back in the same order as the request's parameter list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Device-level monitor. Health is derived from comms state, the Operational and
    /// ConfigurationOk values, and the state of each link monitor.
    /// </summary>
    internal class DeviceMonitor : MonitorBase, IDeviceMonitor
    {
        /// <summary>
        /// Keyed by (link id, direction). The dictionary is also the lock object, and
        /// GetLinkMonitorsSafe returns copies of it so callers can iterate without holding the
        /// lock.
        /// </summary>
        private Dictionary<Tuple<int, LinkDirection>, ILinkMonitor> _linkMonitors;
        /// <summary>
        /// One-shot flag. ClearGlobalCounters sets it, and the next GetRequests sends one reset
        /// request and then clears it.
        /// </summary>
        private bool _clearStatuses;
        /// <summary>
        /// Set in the constructor when at least one NonSynchronous Subscribe link exists. It gates
        /// the late-data check that can force Operational to false.
        /// </summary>
        private bool _hasRxSyncLinks;
        /// <summary>
        /// Link ids captured once at construction, so links added to the device later are not part
        /// of the late-data check.
        /// </summary>
        private List<int> _rxSyncLinkIds;
        /// <summary>
        /// Last MAC value read through parameter (2, 11). It is compared with _gmmac each time
        /// either value is updated, so IsGrandMaster reflects the most recent reading of each.
        /// </summary>
        private ulong _mac;
        /// <summary>
        /// Last grandmaster MAC read through parameter (11, 5). It is the other half of the
        /// equality that sets IsGrandMaster on the read-with-type path.
        /// </summary>
        private ulong _gmmac;
        #region IDeviceMonitor Members

        /// <summary>
        /// Creates every online value as Polled and records the receive link ids used by the
        /// Operational rule. No link monitors exist until GetLinkMonitor is called.
        /// </summary>
        internal DeviceMonitor(ILinkDevice device)
        {
            ProjectDevice = device;
            _linkMonitors = new Dictionary<Tuple<int, LinkDirection>, ILinkMonitor>();
            _rxSyncLinkIds = new List<int>();
            // Starts with IsFFEVersionTwo false. IsEasyModeMonitoring is rewritten on every
            // GetRequests call.
            EasyModeMonitoringValues = new EasyModeMonitoring()
            {
                IsFFEVersionTwo = false
            };
            _configurationOk = new OnlineValue<bool>("ConfigurationOk", OnlineValueReadType.Polled);
            _operational = new OnlineValue<bool>("Operational", OnlineValueReadType.Polled);
            _isGrandMaster = new OnlineValue<bool>("IsGrandMaster", OnlineValueReadType.Polled);
            _preferredSyncMaster = new OnlineValue<byte>("PreferredSyncMaster", OnlineValueReadType.Polled);
            _clockDomain = new OnlineValue<byte>("ClockDomain", OnlineValueReadType.Polled);
            _syncStableWindow = new OnlineValue<uint>("SyncStableWindow", OnlineValueReadType.Polled);
            _networkStatus = new OnlineValue<NetworkStatus>("NetworkStatus", OnlineValueReadType.Polled);
            _messagePerSec = new OnlineValue<uint>("MessagePerSec", OnlineValueReadType.Polled);
            _timeoutHandlerCount = new OnlineValue<uint>("TimeoutHandlerCount", OnlineValueReadType.Polled);
            _latedataHandlerCount = new OnlineValue<uint>("LatedataHandlerCount", OnlineValueReadType.Polled);
            _syncStatus = new OnlineValue<SyncStatus>("SyncStatus", OnlineValueReadType.Polled);
            _grandmasterEUI = new OnlineValue<ulong>("GrandmasterEUI", OnlineValueReadType.Polled);
            _motionCycleTime = new OnlineValue<uint>("MotionCycleTime", OnlineValueReadType.Polled);
            _jitterFromGM = new OnlineValue<int>("JitterFromGM", OnlineValueReadType.Polled);
            _jitterThreshold = new OnlineValue<uint>("JitterThreshold", OnlineValueReadType.Polled);
            _ptpTime = new OnlineValue<uint>("PTPTime", OnlineValueReadType.Polled);
            _protocolLayer = new OnlineValue<T_SYNC_INFO_PROTOCOL_LAYER>("ProtocolLayer", OnlineValueReadType.Polled);
            _delayMethod = new OnlineValue<T_SYNC_INFO_DELAY_METHOD>("DelayMethod", OnlineValueReadType.Polled);
            _oneStepTwoStep = new OnlineValue<T_SYNC_INFO_ONE_STEP_TWO_STEP>("OneStepTwoStep", OnlineValueReadType.Polled);
            _inhibitDriveSync = new OnlineValue<byte>("InhibitDriveSync", OnlineValueReadType.Polled);
            _timeToProcessLinks = new OnlineValue<uint>("TimeToProcessLinks", OnlineValueReadType.Polled);

            // Where is lazy, so Count() and the foreach below each enumerate the filtered links.
            var rxLinks = ProjectDevice.GetLinks()
              .Where(l => l.LinkType == LinkType.NonSynchronous && l.LinkDirection == LinkDirection.Subscribe);
            if (rxLinks != null && rxLinks.Count() > 0)
            {
                _hasRxSyncLinks = true;
                foreach (var rx in rxLinks)
                {
                    _rxSyncLinkIds.Add(rx.LinkId);
                }
            }
        }

        public ILinkDevice ProjectDevice { get; private set; }

        private OnlineValue<bool> _configurationOk;
        public IOnlineValue<bool> ConfigurationOk { get { return _configurationOk; } }

        private OnlineValue<bool> _operational;
        public IOnlineValue<bool> Operational { get { return _operational; } }

        private OnlineValue<bool> _isGrandMaster;
        public IOnlineValue<bool> IsGrandMaster { get { return _isGrandMaster; } }

        private OnlineValue<byte> _preferredSyncMaster;
        public IOnlineValue<byte> PreferredSyncMaster { get { return _preferredSyncMaster; } }

        private OnlineValue<byte> _clockDomain;
        public IOnlineValue<byte> ClockDomain { get { return _clockDomain; } }

        private OnlineValue<uint> _syncStableWindow;
        public IOnlineValue<uint> SyncStableWindow { get { return _syncStableWindow; } }

        private OnlineValue<NetworkStatus> _networkStatus;
        public IOnlineValue<NetworkStatus> NetworkStatus { get { return _networkStatus; } }

        private OnlineValue<uint> _messagePerSec;
        public IOnlineValue<uint> MessagePerSec { get { return _messagePerSec; } }

        private OnlineValue<uint> _timeoutHandlerCount;
        public IOnlineValue<uint> TimeoutHandlerCount { get { return _timeoutHandlerCount; } }

        private OnlineValue<uint> _latedataHandlerCount;
        public IOnlineValue<uint> LatedataHandlerCount { get { return _latedataHandlerCount; } }

        private OnlineValue<SyncStatus> _syncStatus;
        public IOnlineValue<SyncStatus> SyncStatus { get { return _syncStatus; } }

        private OnlineValue<ulong> _grandmasterEUI;
        public IOnlineValue<ulong> GrandmasterEUI { get { return _grandmasterEUI; } }

        private OnlineValue<uint> _motionCycleTime;
        public IOnlineValue<uint> MotionCycleTime { get { return _motionCycleTime; } }

        private OnlineValue<int> _jitterFromGM;
        public IOnlineValue<int> JitterFromGM { get { return _jitterFromGM; } }

        private OnlineValue<uint> _jitterThreshold;
        public IOnlineValue<uint> JitterThreshold { get { return _jitterThreshold; } }

        private OnlineValue<uint> _ptpTime;
        public IOnlineValue<uint> PTPTime { get { return _ptpTime; } }

        private OnlineValue<T_SYNC_INFO_PROTOCOL_LAYER> _protocolLayer;
        public IOnlineValue<T_SYNC_INFO_PROTOCOL_LAYER> ProtocolLayer { get { return _protocolLayer; } }

        private OnlineValue<T_SYNC_INFO_DELAY_METHOD> _delayMethod;
        public IOnlineValue<T_SYNC_INFO_DELAY_METHOD> DelayMethod { get { return _delayMethod; } }

        private OnlineValue<T_SYNC_INFO_ONE_STEP_TWO_STEP> _oneStepTwoStep;
        public IOnlineValue<T_SYNC_INFO_ONE_STEP_TWO_STEP> OneStepTwoStep { get { return _oneStepTwoStep; } }

        private OnlineValue<byte> _inhibitDriveSync;
        public IOnlineValue<byte> InhibitDriveSync { get { return _inhibitDriveSync; } }

        private OnlineValue<uint> _timeToProcessLinks;
        public IOnlineValue<uint> TimeToProcessLinks { get { return _timeToProcessLinks; } }

        /// <summary>
        /// Returns the cached monitor for (linkId, direction) and creates it on first use. A cached
        /// entry is thrown away and rebuilt when its BaseLink has no MetaObject. For example, two
        /// calls with (5, Subscribe) return the same instance unless that link's MetaObject has
        /// become null in between. All steps run under the dictionary lock, so concurrent callers
        /// cannot add the same key twice.
        /// </summary>
        public ILinkMonitor GetLinkMonitor(int linkId, LinkDirection direction)
        {
            var tuple = Tuple.Create(linkId, direction);
            lock (_linkMonitors)
            {
            if (_linkMonitors.ContainsKey(tuple))
            {
                // The null-conditional chain treats a null monitor, a null BaseLink and a null
                // MetaObject alike, and evicts the entry in all three cases.
                if (_linkMonitors[tuple]?.BaseLink?.MetaObject == null)
                {
                    _linkMonitors.Remove(new Tuple<int, LinkDirection>(linkId, direction));
                }
            }
            if (!_linkMonitors.ContainsKey(tuple))
            {
                // When the project has a link with this id and direction, the monitor is bound to
                // its project handle and object guid. Otherwise it is built from the id alone.
                var link = ProjectDevice.GetLinks().FirstOrDefault(l => l.LinkId == linkId && l.LinkDirection == direction);
                if (link != null)
                {
                    _linkMonitors.Add(tuple,
                      new LinkMonitor(link.MetaObject.ProjectHandle, link.MetaObject.ObjectGuid));
                }
                else
                {
                    _linkMonitors.Add(tuple, new LinkMonitor(linkId));
                }
            }
            return _linkMonitors[tuple];
            }
        }

        #endregion

        /// <summary>
        /// Only raises the flag. The reset request goes out with the next GetRequests call, ahead
        /// of all other requests.
        /// </summary>
        public void ClearGlobalCounters()
        {
            this._clearStatuses = true;
        }

        public EasyModeMonitoring EasyModeMonitoringValues { get; set; }

        /// <summary>
        /// True only when comms are Ok, Operational and ConfigurationOk are both true, and no link
        /// monitor is in the Error state. With no link monitors created yet, All returns true, so
        /// the result rests on the device values alone.
        /// </summary>
        public bool IsDeviceHealthy
        {
            get
            {
                if (CommsState == CommsState.Ok && Operational.Value && ConfigurationOk.Value)
                {
                    return GetLinkMonitorsSafe().All(l =>
                    {
                        return l.Value.State.Value != CyclicLinkState.Error;
                    });
                }
                return false;
            }
        }

        /// <summary>
        /// Asks CyclicLinkHelper for the device's links. It does not look at the link monitors
        /// created so far.
        /// </summary>
        public bool DeviceHasLinks
        {
            get
            {
                if (FenveZa.OfflineCyclicData.Utils.CyclicLinkHelper.GetLinks(this.ProjectDevice).Any())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds a new request list for each poll. The list holds the optional counter-reset
        /// request first, then device requests for the scheme, then each link monitor's requests
        /// for the same scheme.
        /// </summary>
        public override IEnumerable<ECMPUserRequest> GetRequests(RtmoeVersion scheme)
        {
            List<ECMPUserRequest> requests = new List<ECMPUserRequest>();
            if (_clearStatuses)
            {
                //Make sure requests fire once only
                ECMPCyclicLinkSetRequest req = new ECMPCyclicLinkSetRequest(0, T_CYCLIC_LINK_LINK_DIRECTION.LINK_DIRECTION_RX);
                req.GlobalLinkStatus = 0u;
                req.ResetLinkStatusCounters = (byte)1;
                requests.Add(req);
                _clearStatuses = false;
            }
            // Reset before the switch so that only the EasyModeMonitoring branch leaves the flag
            // true. ParameterMonitoringCommands reads it to decide whether Operational alone
            // triggers the ConfigurationCorrect read.
            this.EasyModeMonitoringValues.IsEasyModeMonitoring = false;
            switch (scheme)
            {
                case RtmoeVersion.EasyModeMonitoring:
                    requests.AddRange(EasyModeMonitoringCommands());
                    break;
                case RtmoeVersion.OnePointZero:
                    requests.AddRange(ParameterMonitoringCommands());
                    break;
                default:
                    // Depends on the enum order. Any scheme at or above OnePointOne uses the
                    // command-only path. Any other unlisted scheme adds no device requests, but
                    // link requests are still added below.
                    if (scheme >= RtmoeVersion.OnePointOne)
                    {
                        requests.AddRange(CommandOnlyMonitoringCommands());
                    }
                    break;
            }

            // Iterates a copy, so GetLinkMonitor can add or evict entries while the requests are
            // being built.
            foreach (var link in GetLinkMonitorsSafe())
            {
                requests.AddRange(link.Value.GetRequests(scheme));
            }
            return requests;
        }
        /// <summary>
        /// After base processing, a timeout is passed unchanged to every link monitor. Otherwise
        /// the response is handled by its type. The sync-info, diagnostic and read-with-type
        /// branches return early, so the IsDeviceHealthy notification at the end is raised only on
        /// the timeout path, the cyclic-link path, or for an unmatched type.
        /// </summary>
        public override void ProcessResponse(object response, T_RESPONSE_STATUS status)
        {
            base.ProcessResponse(response, status);

            // One copy taken up front, so both branches work on the same set of monitors.
            IDictionary<Tuple<int, LinkDirection>, ILinkMonitor> linkMonitors = GetLinkMonitorsSafe();
            //If we have a timeout just send the same to all the link monitors
            if (this.Timeout)
            {
                foreach (var link in linkMonitors)
                {
                    link.Value.ProcessResponse(response, status);
                }
            }
            else
            {
                ECMPSyncInfoResponse syncResponse = response as ECMPSyncInfoResponse;
                if (syncResponse != null)
                {
                    ProcessSyncInfoResponse(syncResponse);
                    return;
                }

                ECMPDiagnosticResponse diagResponse = response as ECMPDiagnosticResponse;
                if (diagResponse != null)
                {
                    ProcessDiagnosticReponse(diagResponse);
                    return;
                }

                ECMPReadWithTypeResponse readWithTypeResponse = response as ECMPReadWithTypeResponse;
                if (readWithTypeResponse != null)
                {
                    ProcessReadWithTypeReponse(readWithTypeResponse);
                    return;
                }
                ECMPCyclicLinkResponse cyclicLinkResponse = response as ECMPCyclicLinkResponse;
                if (cyclicLinkResponse != null)
                {
                    // The originating request carries its link in Tag. The reply reaches a monitor
                    // only if CreateUniqueTuple gives the same (link id, direction) pair that
                    // GetLinkMonitor used as the key.
                    ICyclicLink cyclicLink = cyclicLinkResponse.Request.Tag as ICyclicLink;
                    if (cyclicLink != null)
                    {
                        //Ignore any response we cannot find...we are dynamic and it can happen in working practice
                        if (linkMonitors.ContainsKey(cyclicLink.CreateUniqueTuple()))
                        {
                            linkMonitors[cyclicLink.CreateUniqueTuple()].ProcessResponse(response, status);
                        }
                    }
                }
            }
            RaisePropertyChanged("IsDeviceHealthy");
        }

        /// <summary>
        /// The copy holds the same monitor instances as the live dictionary. Only the key set is
        /// isolated from later adds and removes.
        /// </summary>
        private IDictionary<Tuple<int, LinkDirection>, ILinkMonitor> GetLinkMonitorsSafe()
        {
            lock (_linkMonitors)
            {
                return new Dictionary<Tuple<int, LinkDirection>, ILinkMonitor>(this._linkMonitors);
            }
        }
        /// <summary>
        /// Resolved from the project device on every read, not cached.
        /// </summary>
        public override IMetaObject MetaObject
        {
            get
            {
                return ProjectDevice.MetaObject;
            }
        }

        /// <summary>
        /// Passes TimeToProcessLinks scaled by 10 to every current link monitor. For example, a
        /// read value of 25 gives 250. It runs only after parameter (9, 11) arrives on the
        /// read-with-type path.
        /// </summary>
        private void UpdateLinksProcessTime()
        {
            foreach (var link in GetLinkMonitorsSafe())
            {
                link.Value.UpdateDeviceProcessTime(TimeToProcessLinks.Value * 10);
            }
        }

        /// <summary>
        /// Command-only scheme. It builds at most two requests: a sync-info get for the requested
        /// sync attributes and a summary diagnostic request for the requested counters and status.
        /// Either request is left out when none of its values are wanted. TimeToProcessLinks is
        /// never requested here.
        /// </summary>
        private IEnumerable<ECMPUserRequest> CommandOnlyMonitoringCommands()
        {
            List<ECMPUserRequest> requests = new List<ECMPUserRequest>();


            List<T_SYNC_INFO_ATTRIBUTE> attributes = new List<T_SYNC_INFO_ATTRIBUTE>();
            if (_syncStatus.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_STATUS);
            }
            if (_grandmasterEUI.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_GRANDMASTER_ID);
            }
            if (_motionCycleTime.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_MOTION_CYCLE_TIME);
            }
            if (_jitterThreshold.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_PAYLOAD_JITTER);
            }
            if (_jitterFromGM.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_JITTER);
            }
            if (_ptpTime.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_TIME);
            }
            if (this._protocolLayer.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_PROTOCOL);
            }
            if (this._delayMethod.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_DELAY_METHOD);
            }
            if (this._oneStepTwoStep.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_ONE_STEP_MODE);
            }
            if (this._inhibitDriveSync.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_INHIBIT_DRIVE_SYNC);
            }
            if (_preferredSyncMaster.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_PREFERRED_SYNC_MASTER);
            }
            if (_clockDomain.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_STATIC_CLOCK_DOMAIN);
            }
            if (_syncStableWindow.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_STABLE_WINDOW_FOR_SYNCMGT);
            }
            if (_isGrandMaster.RequestValue)
            {
                // IsGrandMaster is served by the MAC address attribute. ProcessSyncInfoResponse
                // looks for this same key before it sets IsGrandMaster.
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_MAC_ADDRESS);
            }
            // An empty attribute list produces no request.
            if (attributes.Any())
            {
                requests.Add(new EcmpSyncInfoGetRequest(attributes));
            }

            var diaAttributes = new List<T_DIAGNOSTIC_ATTRIBUTE>();

            if (_latedataHandlerCount.RequestValue)
            {
                diaAttributes.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_LATE_MESSAGE_COUNT);
            }
            if (_timeoutHandlerCount.RequestValue)
            {
                diaAttributes.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_TIMEOUT_MESSAGE_COUNT);
            }
            if (_networkStatus.RequestValue)
            {
                diaAttributes.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_NETWORK_STATUS);
            }
            // ConfigurationOk and Operational both come from the one DEVICE_STATUS attribute, so
            // it is asked for once if either value is wanted.
            if (_configurationOk.RequestValue || _operational.RequestValue)
            {
                diaAttributes.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_DEVICE_STATUS);
            }
            if (_messagePerSec.RequestValue)
            {
                diaAttributes.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_MESSAGE_HANDLER_CYCLIC_RATE);
            }
            if (diaAttributes.Any())
            {
                requests.Add(new ECMPDiagnosticRequest(T_DIAGNOSTIC_MODE.DIAGNOSTIC_MODE_SUMMARY, diaAttributes));
            }

            return requests;
        }

        /// <summary>
        /// Used for OnePointZero and for easy mode. It builds the same sync-info request as the
        /// command-only path, except for the MAC attribute, and then reads device values as typed
        /// parameters by (menu, parameter) pairs.
        /// </summary>
        private IEnumerable<ECMPUserRequest> ParameterMonitoringCommands()
        {
            #region Sync Management (Command Only)
            List<ECMPUserRequest> requests = new List<ECMPUserRequest>();
            List<T_SYNC_INFO_ATTRIBUTE> attributes = new List<T_SYNC_INFO_ATTRIBUTE>();
            if (_syncStatus.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_STATUS);
            }
            if (_grandmasterEUI.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_GRANDMASTER_ID);
            }
            if (_motionCycleTime.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_MOTION_CYCLE_TIME);
            }
            if (_jitterThreshold.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_PAYLOAD_JITTER);
            }
            if (_jitterFromGM.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_JITTER);
            }
            if (_ptpTime.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_TIME);
            }
            if (this._protocolLayer.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_PROTOCOL);
            }
            if (this._delayMethod.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_DELAY_METHOD);
            }
            if (this._oneStepTwoStep.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_ONE_STEP_MODE);
            }
            if (this._inhibitDriveSync.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_INHIBIT_DRIVE_SYNC);
            }
            if (_preferredSyncMaster.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_PREFERRED_SYNC_MASTER);
            }
            if (_clockDomain.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_STATIC_CLOCK_DOMAIN);
            }
            if (_syncStableWindow.RequestValue)
            {
                attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_STABLE_WINDOW_FOR_SYNCMGT);
            }
            if (attributes.Any())
            {
                requests.Add(new EcmpSyncInfoGetRequest(attributes));
            }
            #endregion
            // The order of Parameters matters. ProcessReadWithTypeReponse pairs reply value i with
            // Parameters[i].
            ECMPReadWithTypeRequest reqs = new ECMPReadWithTypeRequest();

            if (_isGrandMaster.RequestValue)
            {
                //SyncMgmt.MAC
                reqs.Parameters.Add(new ParameterID(2, 11));
            }

            //SyncMgmt.GrandMaseterMAC
            reqs.Parameters.Add(new ParameterID(11, 5));
            if (_latedataHandlerCount.RequestValue)
            {
                //Rto.LateCounterRx
                reqs.Parameters.Add(new ParameterID(10, 9));
            }
            if (_timeoutHandlerCount.RequestValue)
            {
                //Rto.TimeOutCounterRX
                reqs.Parameters.Add(new ParameterID(10, 8));
            }
            if (_networkStatus.RequestValue)
            {
                //Motion.NetworkStatus
                reqs.Parameters.Add(new ParameterID(2, 3));
            }
            if (_operational.RequestValue)
            {
                //Rto.GlobalCyclicLinkStatus
                reqs.Parameters.Add(new ParameterID(10, 6));
            }
            // ConfigurationCorrect is read when ConfigurationOk is wanted. In easy mode it is also
            // read when only Operational is wanted.
            if (_configurationOk.RequestValue || (EasyModeMonitoringValues.IsEasyModeMonitoring && _operational.RequestValue))
            {
                //Rto.ConfigurationCorrect
                reqs.Parameters.Add(new ParameterID(10, 5));
            }
            if (_messagePerSec.RequestValue)
            {
                //Rto.CyclicRate
                reqs.Parameters.Add(new ParameterID(10, 4));
            }
            if (_timeToProcessLinks.RequestValue)
            {
                //Config.TimeRTOProcessing
                reqs.Parameters.Add(new ParameterID(9, 11));
            }

            // Parameter (11, 5) is added without condition above, so this request always carries
            // at least one parameter.
            if (reqs.Parameters.Any())
            {
                requests.Add(reqs);
            }
            return requests;
        }

        /// <summary>
        /// Sets the easy-mode flag read by ParameterMonitoringCommands and then delegates to it.
        /// GetRequests resets the flag at the start of every poll.
        /// </summary>
        private IEnumerable<ECMPUserRequest> EasyModeMonitoringCommands()
        {
            this.EasyModeMonitoringValues.IsEasyModeMonitoring = true;
            return ParameterMonitoringCommands();
        }

        /// <summary>
        /// Walks the reply values by index and pairs each one with the request parameter at the
        /// same index. The menu and then the parameter number decide which value is set. For
        /// example, a request of [(2,11), (11,5), (10,9)] sets _mac, then _gmmac and IsGrandMaster,
        /// then the late-data count.
        /// </summary>
        private void ProcessReadWithTypeReponse(ECMPReadWithTypeResponse reponse)
        {
            ECMPReadWithTypeRequest request = reponse.Request;
            if (request != null)
            {
                // The loop is bounded by the reply's value count. Request parameters beyond that
                // count are left unprocessed and keep their previous values.
                int paramCountInResponse = reponse.ParameterValues.Count;
                for (int i = 0; i < paramCountInResponse; i++)
                {
                    ParameterID paramID = request.Parameters[i];
                    switch (paramID.Menu)
                    {
                        //SyncMgmt
                        case 2:
                            switch (paramID.Parameter)
                            {
                                //Motion.NetworkStatus
                                case 3:
                                    _networkStatus.SetValue((NetworkStatus)reponse.ParameterValues[i].ValueAndStatus.Value.UINTData);
                                    break;
                                case 11:
                                    //SyncMgmt::MAC
                                    _mac = reponse.ParameterValues[i].ValueAndStatus.Value.UINT64Data;
                                    // IsGrandMaster is true when this device's MAC equals the
                                    // grandmaster MAC read so far.
                                    _isGrandMaster.SetValue(_mac == _gmmac);
                                    break;
                            }
                            // continue skips the second switch, which only handles menu 11. Menus
                            // not listed are skipped with continue.
                            continue;
                        //Config
                        case 9:
                            switch (paramID.Parameter)
                            {
                                case 11:
                                    _timeToProcessLinks.SetValue(reponse.ParameterValues[i].ValueAndStatus.Value.UINTData);
                                    // The new processing time is passed on to each link monitor
                                    // straight away.
                                    UpdateLinksProcessTime();
                                    break;
                            }
                            continue;
                        //Rto
                        case 10:
                            switch (paramID.Parameter)
                            {
                                //Rto.CyclicRate
                                case 4:
                                    _messagePerSec.SetValue(reponse.ParameterValues[i].ValueAndStatus.Value.UINTData);
                                    break;
                                //Rto.ConfigurationCorrect
                                case 5:
                                    _configurationOk.SetValue(reponse.ParameterValues[i].ValueAndStatus.Value.BOOLEANData);
                                    break;
                                //Rto.GlobalCyclicLinkStatus
                                case 6:
                                    // Operational is forced false when any known receive link's
                                    // monitor reports LateDataCounterIncremented. Otherwise the
                                    // reported flag is used. Only link monitors that already exist
                                    // are checked.
                                    if (this._hasRxSyncLinks)
                                    {
                                        if (GetLinkMonitorsSafe().Any(
                                                lm => this._rxSyncLinkIds.Contains(lm.Value.LinkId) && lm.Value.LinkStatus.Value.LateDataCounterIncremented))
                                        {
                                            _operational.SetValue(false);
                                        }
                                        else
                                        {
                                            _operational.SetValue(reponse.ParameterValues[i].ValueAndStatus.Value.BOOLEANData);
                                        }
                                    }
                                    else
                                    {
                                        _operational.SetValue(reponse.ParameterValues[i].ValueAndStatus.Value.BOOLEANData);
                                    }
                                    break;
                                //Rto.TimeOutCounterRX
                                case 8:
                                    _timeoutHandlerCount.SetValue(reponse.ParameterValues[i].ValueAndStatus.Value.UINTData);
                                    break;
                                //Rto.LateCounterRx
                                case 9:
                                    _latedataHandlerCount.SetValue(reponse.ParameterValues[i].ValueAndStatus.Value.UINTData);
                                    break;
                            }
                            continue;
                        // Menu 11 breaks out of this switch so the parameter switch below can
                        // handle it.
                        case 11:
                            break;
                        default:
                            continue;
                    }
                    switch (paramID.Parameter)
                    {
                        //Grandmaster 
                        case 5:
                            _gmmac = reponse.ParameterValues[i].ValueAndStatus.Value.UINT64Data;
                            _isGrandMaster.SetValue(_mac == _gmmac);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the reply's optional fields onto the online values. Fields missing from the reply
        /// leave their values unchanged.
        /// </summary>
        private void ProcessDiagnosticReponse(ECMPDiagnosticResponse reponse)
        {
            if (reponse.NetworkStatus.HasValue)
            {
                // Maps three network states. Any other value throws ArgumentOutOfRangeException,
                // and the rest of this reply is then not processed.
                switch (reponse.NetworkStatus.Value)
                {
                    case T_NETWORK_STATUS.NETWORK_STATUS_OK:
                        _networkStatus.SetValue(Monitoring.NetworkStatus.Active);
                        break;
                    case T_NETWORK_STATUS.NETWORK_STATUS_NOT_FOUND:
                        _networkStatus.SetValue(Monitoring.NetworkStatus.LinksDown);
                        break;
                    case T_NETWORK_STATUS.NETWORK_STATUS_BAD_SYNCHRONIZATION:
                        _networkStatus.SetValue(Monitoring.NetworkStatus.Initialising);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Configuration and running flags are read only when DeviceStatus is present. Each
            // flag is still optional on its own.
            if (reponse.DeviceStatus.HasValue)
            {
                if (reponse.DeviceStatusConfigurationValid.HasValue)
                {
                    _configurationOk.SetValue(reponse.DeviceStatusConfigurationValid.Value);
                }
                if (reponse.DeviceStatusRunning.HasValue)
                {
                    if (this._hasRxSyncLinks)
                    {
                        // Same late-data rule as the read-with-type path: a late-data increment on
                        // any receive link overrides a running report.
                        if (GetLinkMonitorsSafe().Any(lm => this._rxSyncLinkIds.Contains(lm.Value.LinkId) && lm.Value.LinkStatus.Value.LateDataCounterIncremented))
                        {
                            _operational.SetValue(false);
                        }
                        else
                        {
                            _operational.SetValue(reponse.DeviceStatusRunning.Value);
                        }
                    }
                    else
                    {
                        _operational.SetValue(reponse.DeviceStatusRunning.Value);
                    }
                }
            }
            if (reponse.CyclicRate.HasValue)
            {
                _messagePerSec.SetValue(reponse.CyclicRate.Value);
            }
            if (reponse.TimeoutMessageCount.HasValue)
            {
                _timeoutHandlerCount.SetValue(reponse.TimeoutMessageCount.Value);
            }
            if (reponse.LateMessageCount.HasValue)
            {
                _latedataHandlerCount.SetValue(reponse.LateMessageCount.Value);
            }
        }

        /// <summary>
        /// Copies each field that is present in the reply. Fields that are absent keep their
        /// previous values. SyncStatus is converted by an enum cast.
        /// </summary>
        private void ProcessSyncInfoResponse(ECMPSyncInfoResponse reponse)
        {
            if (reponse.SyncStatus.HasValue)
            {
                _syncStatus.SetValue((SyncStatus)reponse.SyncStatus.Value);
            }
            if (reponse.GrandmasterEUI.HasValue)
            {
                _grandmasterEUI.SetValue(reponse.GrandmasterEUI.Value);
            }
            if (reponse.MotionCycleTime.HasValue)
            {
                _motionCycleTime.SetValue(reponse.MotionCycleTime.Value);
            }
            if (reponse.JitterThreshold.HasValue)
            {
                _jitterThreshold.SetValue(reponse.JitterThreshold.Value);
            }
            if (reponse.JitterFromGM.HasValue)
            {
                _jitterFromGM.SetValue(reponse.JitterFromGM.Value);
            }
            if (reponse.PTPTime.HasValue)
            {
                _ptpTime.SetValue(reponse.PTPTime.Value);
            }
            if (reponse.ProtocolLayer.HasValue)
            {
                this._protocolLayer.SetValue(reponse.ProtocolLayer.Value);
            }
            if (reponse.DelayMethod.HasValue)
            {
                this._delayMethod.SetValue(reponse.DelayMethod.Value);
            }
            if (reponse.OneStepTwoStep.HasValue)
            {
                this._oneStepTwoStep.SetValue(reponse.OneStepTwoStep.Value);
            }
            if (reponse.InhibitDriveSync.HasValue)
            {
                this._inhibitDriveSync.SetValue(reponse.InhibitDriveSync.Value);
            }
            if (reponse.PreferredSyncMaster.HasValue)
            {
                this._preferredSyncMaster.SetValue(reponse.PreferredSyncMaster.Value);
            }
            if (reponse.ClockDomain.HasValue)
            {
                this._clockDomain.SetValue(reponse.ClockDomain.Value);
            }
            if (reponse.SyncStableWindow.HasValue)
            {
                this._syncStableWindow.SetValue(reponse.SyncStableWindow.Value);
            }
            // IsGrandMaster is updated only when the reply includes the MAC address attribute,
            // which the command-only path asks for whenever IsGrandMaster is wanted.
            if (reponse.AttributeInfo.ContainsKey(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_MAC_ADDRESS))
            {
                _isGrandMaster.SetValue(reponse.IsGrandMaster);
            }
        }
    }
}

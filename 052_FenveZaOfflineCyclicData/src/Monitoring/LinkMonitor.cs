/*
 * Polls one cyclic link over repeated request and response rounds. GetRequests builds set requests
 * from two one-shot flags and a single get request for the attributes whose online values are
 * wanted. ProcessResponse writes each returned attribute back into its online value. The two
 * methods share state across rounds: ProcessResponse can raise ClearStatusInfo or
 * ResetLateDataCounter, and the next GetRequests turns each raised flag into a set request and
 * lowers it. Link direction and link type decide which attributes are asked for, and MonitorBase
 * turns each response status into the comms state that decides when values go dirty.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Properties;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    internal class LinkMonitor : MonitorBase, ILinkMonitor
    {
        /// <summary>
        /// These fields are assigned only in the private constructor, so every public constructor
        /// leaves them all non-null; the public IOnlineValue properties just expose them.
        /// </summary>
        private OnlineValue<CyclicLinkState>  _state;
        private OnlineValue<T_CYCLIC_LINK_STATUS> _status;
        private OnlineValue<uint> _timeoutCounter;
        private OnlineValue<uint> _lateDataCounter;
        private OnlineValue<uint> _syncLostCounter;
        private OnlineValue<uint> _receiverLostCounter;
        private OnlineValue<uint> _resyncCounter;
        private OnlineValue<uint> _networkDownCounter;
        private OnlineValue<bool> _synchronised;
        private OnlineValue<uint> _motionEngineCycleOffset;
        private OnlineValue<Time64> _samplePeriod;
        private OnlineValue<System.Net.IPAddress> _transportAddress;
        private OnlineValue<LinkStatus> _linkStatus;
	    private OnlineValue<bool> _linkProcessOverrun;
	    private OnlineValue<int> _linkStatusRaw;

        /// <summary>
        /// Clears the link status information only. This is to allow any
        /// error status bits to be reset. Done with the next request.
        /// </summary>
        public bool ClearStatusInfo { get; set; }

		/// <summary>
        /// Clears the late data counter only. Done with the next request.
        /// </summary>
        public bool ResetLateDataCounter { get; set; }

		/// <summary>
		/// Stays null when the link-id constructor is used or when the looked-up object is not an
		/// ICyclicLink. In that case IsSync is false, MetaObject is null and ToString returns
		/// "Unknown".
		/// </summary>
		public ICyclicLink BaseLink { get; private set; }

        public int LinkId { get; private set; }

        /// <summary>
        /// Starts as BaseLink's direction and is overwritten whenever a response carries a
        /// direction, so IsRx and IsTx can change between rounds.
        /// </summary>
        public LinkDirection LinkDirection { get; private set; }

        public IOnlineValue<CyclicLinkState> State
        {
            get { return _state; }
        }
	    public IOnlineValue<T_CYCLIC_LINK_STATUS> Status
	    {
		    get { return _status; }
	    }
	    public IOnlineValue<uint> TimeoutCounter
	    {
		    get { return _timeoutCounter; }
	    }
	    public IOnlineValue<uint> LateDataCounter
	    {
		    get { return _lateDataCounter; }
	    }
	    public IOnlineValue<uint> SyncLostCounter
	    {
		    get { return _syncLostCounter; }
	    }
	    public IOnlineValue<uint> ReceiverLostCounter
	    {
		    get { return _receiverLostCounter; }
	    }
	    public IOnlineValue<uint> ResyncCounter {
			get{ return _resyncCounter;}
	    }
		public IOnlineValue<uint> NetworkDownCounter {
			get { return _networkDownCounter; }
	    }
	    public IOnlineValue<bool> Synchronised
	    {
		    get { return _synchronised; }
	    }
	    public IOnlineValue<uint> MotionEngineCycleOffset
	    {
		    get { return _motionEngineCycleOffset; }
	    }
	    public IOnlineValue<Time64> SamplePeriod
	    {
		    get { return _samplePeriod; }
	    }
	    public IOnlineValue<System.Net.IPAddress> TransportAddress
	    {
		    get { return _transportAddress; }
	    }
	    public IOnlineValue<LinkStatus> LinkStatus
	    {
		    get { return _linkStatus; }
	    }
	    public IOnlineValue<int> LinkStatusRaw
	    {
		    get { return _linkStatusRaw; }
	    }
	    public IOnlineValue<bool> LinkProcessOverrun
	    {
		    get { return _linkProcessOverrun; }
	    }

	    private bool IsRx
        {
            get { return LinkDirection == LinkDirection.Subscribe; }
        }

        private bool IsTx
        {
            get { return LinkDirection == LinkDirection.Publish; }
        }

        /// <summary>
        /// With BaseLink null the null-conditional yields null, and null compared with Synchronous
        /// is false, so such a link counts as not synchronous.
        /// </summary>
        private bool IsSync
        {
		    get { return BaseLink?.LinkType == LinkType.Synchronous; }
	    }

        /// <summary>
        /// MotionEngineCycleOffset, SamplePeriod and TransportAddress are created as SingleRead;
        /// every other value is Polled.
        /// </summary>
        private LinkMonitor()
        {
            _lateDataCounter = new OnlineValue<uint>("LateDataCounter", OnlineValueReadType.Polled);
		    _timeoutCounter = new OnlineValue<uint>("TimeoutCounter", OnlineValueReadType.Polled);
            _state = new OnlineValue<CyclicLinkState>("State", OnlineValueReadType.Polled);
            _status = new OnlineValue<T_CYCLIC_LINK_STATUS>("Status", OnlineValueReadType.Polled);
		    _syncLostCounter = new OnlineValue<uint>("SyncLostCounter", OnlineValueReadType.Polled);
		    _receiverLostCounter = new OnlineValue<uint>("ReceiverLostCounter", OnlineValueReadType.Polled);
		    _resyncCounter = new OnlineValue<uint>("ResyncCounter", OnlineValueReadType.Polled);
		    _networkDownCounter = new OnlineValue<uint>("NetworkDownCounter", OnlineValueReadType.Polled);
            _synchronised = new OnlineValue<bool>("Synchronised", OnlineValueReadType.Polled);
		    _motionEngineCycleOffset = new OnlineValue<uint>("MotionEngineCycleOffset", OnlineValueReadType.SingleRead);
            _samplePeriod = new OnlineValue<Time64>("SamplePeriod", OnlineValueReadType.SingleRead);
            _transportAddress = new OnlineValue<System.Net.IPAddress>("TransportAddress", OnlineValueReadType.SingleRead);
		    _linkStatus = new OnlineValue<LinkStatus>("LinkStatus", OnlineValueReadType.Polled);
		    _linkProcessOverrun = new OnlineValue<bool>("LinkProcessOverrun", OnlineValueReadType.Polled);
		    _linkStatusRaw = new OnlineValue<int>("LinkStatusRaw", OnlineValueReadType.Polled);
		 
		}

        internal LinkMonitor(int handle, System.Guid objectGuid)
            : this()
        {
			// If the object is not an ICyclicLink, LinkId, LinkDirection and LinkStatus keep their
			// defaults.
			IMetaObject metaObj = SystemInstances.ObjectMgr.GetObjectToRead(handle, objectGuid);
			BaseLink = metaObj.Object as ICyclicLink;
			if (BaseLink != null)
			{
                LinkId = BaseLink.LinkId;
				LinkDirection = BaseLink.LinkDirection;
				// Only this constructor seeds LinkStatus with the sync and transmit flags;
				// ProcessResponse later calls Update on this object rather than replacing it.
				_linkStatus.SetValue(new LinkStatus(IsSync, IsTx), OnlineValueStatus.Unknown);
			}
		}

        /// <summary>
        /// With this constructor BaseLink stays null, so MetaObject is null and the link counts as
        /// not sync.
        /// </summary>
        internal LinkMonitor(int linkId)
            : this()
        {
            LinkId = linkId;
        }

	    /// <summary>
	    /// Flags are handled first, then attributes are collected into one list, so a single round
	    /// can return up to two set requests plus one get request. Returns an empty list when
	    /// nothing is flagged or wanted.
	    /// </summary>
	    public override IEnumerable<ECMPUserRequest> GetRequests(RtmoeVersion scheme)
        {
            var requests = new List<ECMPUserRequest>();

            if (ClearStatusInfo)
			{
				// Direction comes from the LinkDirection property: Publish maps to TX, any other
				// value to RX. The fixed LinkStatus value is written as given.
				var linkSetRequest =
					new ECMPCyclicLinkSetRequest(LinkId,
						LinkDirection == LinkDirection.Publish
						? T_CYCLIC_LINK_LINK_DIRECTION.TX_DIRECTION
						: T_CYCLIC_LINK_LINK_DIRECTION.RX_DIRECTION)
                    {
						LinkStatus = 8191u
					};
				requests.Add(linkSetRequest);
				// Lowered right after queuing, so the clear is sent once per raise.
				ClearStatusInfo = false;
			}

			if (ResetLateDataCounter)
			{
				// Writes 0 to the late data counter alone; the other counters are not touched.
				var linkSetLateDataCounterRequest =
				   new ECMPCyclicLinkSetRequest(LinkId,
					LinkDirection == LinkDirection.Publish
						? T_CYCLIC_LINK_LINK_DIRECTION.TX_DIRECTION
						: T_CYCLIC_LINK_LINK_DIRECTION.RX_DIRECTION)
				   {
					   StatusCounters = new Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint>
				                        {
					                        {T_CYCLIC_LINK_ATTRIBUTE.LateDataCounter, 0} 
				                        }
				   };
				requests.Add(linkSetLateDataCounterRequest);
				ResetLateDataCounter = false;
			}

            var linkGetAttributes = new List<T_CYCLIC_LINK_ATTRIBUTE>();
            if (_state.RequestValue)
            {
                linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.State);
            }

		    if (_synchronised.RequestValue)
			{
				linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.Synchronised);
			}

            // In EasyModeMonitoring none of the extended attributes are asked for. Instead, status
            // and every counter are marked Unsupported again on each round.
            if (scheme != RtmoeVersion.EasyModeMonitoring)
            {
		        // LinkStatusRaw has no attribute of its own and is filled from the LinkStatus
		        // reply.
		        if (_linkStatus.RequestValue || _linkStatusRaw.RequestValue)
		        {
			        linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.LinkStatus);
		        }
				if (_timeoutCounter.RequestValue)
				{
					linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.TimeoutCounter);
				}
				if (_syncLostCounter.RequestValue)
				{
					linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.SyncLostCounter);
				}
				if (_networkDownCounter.RequestValue)
				{
					linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.NetworkDownCounter);
				}
				// The receiver lost counter is only requested for publish links.
				if (IsTx && _receiverLostCounter.RequestValue)
				{
					linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.ReceiverLostCounter);
				}
				// Late data and resync counters are only requested for subscribe links that are
				// synchronous. A subscribe link built from a bare id is never synchronous, so it
				// never asks for them.
				if (IsRx && IsSync) 
                {
					// A raw status request also pulls the late data counter, because
					// ProcessResponse hands that counter to LinkStatus.Update.
					if (_lateDataCounter.RequestValue || _linkStatusRaw.RequestValue)
					{
						linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.LateDataCounter);
					}
					if (_resyncCounter.RequestValue)
					{
						linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.ResyncCounter);
					}
				}
			} 
			else
			{
			    _status.SetValue(T_CYCLIC_LINK_STATUS.T_NOT_SUPPORTED, OnlineValueStatus.Unsupported);
                _timeoutCounter.SetValue(0, OnlineValueStatus.Unsupported);
			    _syncLostCounter.SetValue(0, OnlineValueStatus.Unsupported);
			    _networkDownCounter.SetValue(0, OnlineValueStatus.Unsupported);
			    _receiverLostCounter.SetValue(0, OnlineValueStatus.Unsupported);
			    _lateDataCounter.SetValue(0, OnlineValueStatus.Unsupported);
			    _resyncCounter.SetValue(0, OnlineValueStatus.Unsupported);
			}

			// This check runs in every scheme, so a non-synchronous link has its offset marked
			// Unsupported on each round.
			if (IsSync)
			{
				if (_motionEngineCycleOffset.RequestValue)
				{
					linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.MotionEngineCycleOffset);
				}
			}
            else
            {
                _motionEngineCycleOffset.SetValue(0, OnlineValueStatus.Unsupported);
            }

			if (_samplePeriod.RequestValue)
			{
				linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.SamplePeriod);
			}

			if (_transportAddress.RequestValue)
			{
				linkGetAttributes.Add(T_CYCLIC_LINK_ATTRIBUTE.TransportAddress);
			}

            // A get request is sent only when at least one attribute is wanted; an empty list
            // sends nothing.
            if (linkGetAttributes.Any())
            {
                // The direction here comes from BaseLink, not from the LinkDirection property, so
                // a direction learned from a response does not change it. Tag carries BaseLink,
                // which may be null.
                requests.Add(new ECMPCyclicLinkGetRequest(LinkId, GetDirection(), 
					new System.Collections.ObjectModel.Collection<T_CYCLIC_LINK_ATTRIBUTE>(linkGetAttributes)) {Tag = BaseLink});
            }

			return requests;
        }

        /// <summary>
        /// The base call runs first because it sets CommsState, and that state decides Timeout in
        /// the next check.
        /// </summary>
        public override void ProcessResponse(object response, T_RESPONSE_STATUS status)
        {
            base.ProcessResponse(response, status);

            // On timeout only status and state are changed; the response payload is ignored.
            if (Timeout)
            {
                _status.SetValue(T_CYCLIC_LINK_STATUS.T_TIMEOUT, OnlineValueStatus.Unknown);
                _state.SetValue(CyclicLinkState.Error, OnlineValueStatus.Unknown);
            }
            else
            {
                // A response of any other type leaves every value as it was.
                var res = response as ECMPCyclicLinkResponse;
                if (res != null)
                {
                    _status.SetValue(res.Status);
                    // A State present in the same response is applied next and overrides this
                    // Unknown.
                    if (res.Status == T_CYCLIC_LINK_STATUS.T_NOT_SUPPORTED)
                    {
                        _state.SetValue(CyclicLinkState.Unknown);
                    }
                    
                    if (res.State != null) _state.SetValue((CyclicLinkState) res.State.Value);

                    if (res.LinkDirection != null)
                    {
                        LinkDirection = (LinkDirection) res.LinkDirection.Value;
                    }

                    if (res.Synchronised != null)
                    {
                        _synchronised.SetValue(res.Synchronised.Value);
                    }

                    if (res.MotionEngineCycleOffset != null)
                    {
                        _motionEngineCycleOffset.SetValue(res.MotionEngineCycleOffset.Value);
                    }

                    if (res.SamplePeriod != null)
                    {
                        _samplePeriod.SetValue(res.SamplePeriod.Value);
                    }

                    if (res.TransportAddress != null)
                    {
                        _transportAddress.SetValue(res.TransportAddress);
                    }

                    // The late data counter is stored before the LinkStatus block so that Update
                    // sees this round's counter.
                    if (res.StatusCounters.ContainsKey(T_CYCLIC_LINK_ATTRIBUTE.LateDataCounter))
                    {
                        _lateDataCounter.SetValue(res.StatusCounters[T_CYCLIC_LINK_ATTRIBUTE.LateDataCounter]);
                        // When the counter reads exactly 65000, a reset request goes out on the
                        // next GetRequests. A reading of 65001 does not trigger it.
                        if (_lateDataCounter.Value == 65000u)
                            ResetLateDataCounter = true;
                    }

                    if (res.LinkStatus != null)
                    {
                        // Update combines the raw status with the late data counter; the raw value
                        // is also kept unchanged in LinkStatusRaw.
                        LinkStatus.Value.Update(res.LinkStatus.Value, _lateDataCounter?.Value);
                        _linkStatusRaw.SetValue(res.LinkStatus.Value);

                    }
					
					if (res.StatusCounters.ContainsKey(T_CYCLIC_LINK_ATTRIBUTE.TimeoutCounter))
                    {
                        _timeoutCounter.SetValue(res.StatusCounters[T_CYCLIC_LINK_ATTRIBUTE.TimeoutCounter]);
                    }

                    if (res.StatusCounters.ContainsKey(T_CYCLIC_LINK_ATTRIBUTE.SyncLostCounter))
                    {
                        _syncLostCounter.SetValue(res.StatusCounters[T_CYCLIC_LINK_ATTRIBUTE.SyncLostCounter]);
                    }

                    if (res.StatusCounters.ContainsKey(T_CYCLIC_LINK_ATTRIBUTE.ReceiverLostCounter))
                    {
                        _receiverLostCounter.SetValue(res.StatusCounters[T_CYCLIC_LINK_ATTRIBUTE.ReceiverLostCounter]);
                    }
					
					if (res.StatusCounters.ContainsKey(T_CYCLIC_LINK_ATTRIBUTE.ResyncCounter))
					{
						_resyncCounter.SetValue(res.StatusCounters[T_CYCLIC_LINK_ATTRIBUTE.ResyncCounter]);
					}
					
					if (res.StatusCounters.ContainsKey(T_CYCLIC_LINK_ATTRIBUTE.NetworkDownCounter))
					{
						_networkDownCounter.SetValue(res.StatusCounters[T_CYCLIC_LINK_ATTRIBUTE.NetworkDownCounter]);
					}

                    // Passes through MonitorBase's Tag setter, which raises PropertyChanged only
                    // when the value differs.
                    Tag = res.LinkTag;
                    //cleanup link status, if needed
                    if (res.LinkStatus != null && ((byte)res.LinkStatus.Value).GetBit(0) && 
		                ((res.LinkStatus & 0xFFBE) != 0))
                    {
                        // Reached when bit 0 of the status's low byte is set and the status masked
                        // with 0xFFBE is non-zero. The next GetRequests then sends the clearing
                        // set request.
                        ClearStatusInfo = true;
                    }
                }
            }
        }

        public override string ToString()
        {
            if (MetaObject == null)
            {
                return "Unknown";
            }
            return MetaObject.Name;
        }

        public override IMetaObject MetaObject
        {
            // Null whenever BaseLink is null, and ToString relies on this.
            get { return BaseLink?.MetaObject; }
        }

        /// <summary>
        /// Only subscribe links that are not synchronous and have a BaseLink are checked; for all
        /// others the overrun value is left untouched. For example, a sample period of 1000 with a
        /// process time of 1500 sets the value to true.
        /// </summary>
        public void UpdateDeviceProcessTime(uint timeToProcessLinks)
        {
            //Dont need to do anything for an output link
            if (BaseLink != null && !IsSync && IsRx)
            {
                //Check whether the link period is shorter than the process time.
                _linkProcessOverrun.SetValue(BaseLink.SamplePeriod < timeToProcessLinks);
            }
        }

        /// <summary>
        /// Any direction other than Publish, or a missing BaseLink, maps to RX.
        /// </summary>
        private T_CYCLIC_LINK_LINK_DIRECTION GetDirection()
        {
            if (BaseLink == null || BaseLink.LinkDirection != LinkDirection.Publish)
                return T_CYCLIC_LINK_LINK_DIRECTION.RX_DIRECTION;
            
            return T_CYCLIC_LINK_LINK_DIRECTION.TX_DIRECTION;
        }
    }
}

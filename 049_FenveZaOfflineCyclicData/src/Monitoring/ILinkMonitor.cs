using System;
using System.Net;
using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Links;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Online monitor for one link, seen from the device that owns it.
    /// </summary>
    public interface ILinkMonitor : IMonitor
    {
        ICyclicLink BaseLink { get; }

        int LinkId { get; }

        LinkDirection LinkDirection { get; }

        /// <summary>
        /// Raw status structure as read from the device.
        /// </summary>
        IOnlineValue<T_CYCLIC_LINK_STATUS> Status { get; }

        IOnlineValue<CyclicLinkState> State { get; }

        IOnlineValue<bool> Synchronised { get; }

        IOnlineValue<UInt32> MotionEngineCycleOffset { get; }

        IOnlineValue<Time64> SamplePeriod { get; }
        
        IOnlineValue<IPAddress> TransportAddress { get; }

        IOnlineValue<bool> LinkProcessOverrun { get; }

        /// <summary>
        /// LinkStatus is the decoded form and LinkStatusRaw the plain integer, so a value that
        /// cannot be decoded can still be shown.
        /// </summary>
        IOnlineValue<LinkStatus> LinkStatus { get; }

        IOnlineValue<int> LinkStatusRaw { get; }
        
        /// <summary>
        /// Passes the device's link processing time on to this link monitor.
        /// </summary>
        void UpdateDeviceProcessTime(uint timeToProcessLinks);

        IOnlineValue<uint> TimeoutCounter { get; }

        IOnlineValue<uint> LateDataCounter { get; }

        IOnlineValue<uint> SyncLostCounter { get; }

        IOnlineValue<uint> ReceiverLostCounter { get; }

        IOnlineValue<uint> ResyncCounter { get; }

        IOnlineValue<uint> NetworkDownCounter { get; }

        /// <summary>
        /// Get and set the flag which can trigger the clearing of status info. This only affects the counters.
        /// </summary>
        bool ClearStatusInfo { get; set; }

        /// <summary>
        /// Get and set the flag which can trigger the reset of the late data counter.
        /// </summary>
        bool ResetLateDataCounter { get; set; }
    }
}

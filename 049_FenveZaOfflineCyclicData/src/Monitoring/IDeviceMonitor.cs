using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Online monitor for one project device that holds its sync, network and link processing
    /// values.
    /// </summary>
    public interface IDeviceMonitor : IMonitor
    {
        ILinkDevice ProjectDevice { get; }

        IOnlineValue<bool> ConfigurationOk { get; }

        IOnlineValue<bool> Operational { get; }

        IOnlineValue<bool> IsGrandMaster { get; }

        IOnlineValue<SyncStatus> SyncStatus { get; }

        /// <summary>
        /// The grandmaster's identifier, read as a 64 bit value.
        /// </summary>
        IOnlineValue<ulong> GrandmasterEUI { get; }

        IOnlineValue<uint> MotionCycleTime { get; }

        /// <summary>
        /// Signed, because the jitter measured against the grandmaster can be negative.
        /// </summary>
        IOnlineValue<int> JitterFromGM { get; }
        
        IOnlineValue<uint> JitterThreshold { get; }

        IOnlineValue<uint> PTPTime { get; }
        
        IOnlineValue<T_SYNC_INFO_PROTOCOL_LAYER> ProtocolLayer { get; }
        
        IOnlineValue<T_SYNC_INFO_DELAY_METHOD> DelayMethod { get; }
        
        IOnlineValue<T_SYNC_INFO_ONE_STEP_TWO_STEP> OneStepTwoStep { get; }
        
        IOnlineValue<byte> InhibitDriveSync { get; }
        
        IOnlineValue<byte> PreferredSyncMaster { get; }
        
        IOnlineValue<byte> ClockDomain { get; }
        
        IOnlineValue<uint> SyncStableWindow { get; }

        IOnlineValue<NetworkStatus> NetworkStatus { get; }

        IOnlineValue<uint> MessagePerSec { get; }

        IOnlineValue<uint> TimeoutHandlerCount { get; }

        IOnlineValue<uint> LatedataHandlerCount { get; }

        IOnlineValue<uint> TimeToProcessLinks { get; }

        /// <summary>
        /// Create and return a link monitor and associate it with this device monitor
        /// </summary>
        /// <param name="linkId">The id of the link</param>
        /// <param name="direction">The direction the link is going, this is relative to the device itself</param>
        /// <returns>Link monitor</returns>
        ILinkMonitor GetLinkMonitor(int linkId, LinkDirection direction);

        /// <summary>
        /// Resets the counters kept for the whole device, not the counters of single links.
        /// </summary>
        void ClearGlobalCounters();

        /// <summary>
        /// Used when the device is monitored in the easy mode scheme.
        /// </summary>
        EasyModeMonitoring EasyModeMonitoringValues { get; set; }
    }
}

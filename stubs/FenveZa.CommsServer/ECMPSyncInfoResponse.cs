// Stand-in for the maker's comms server library: a drive's clock-synchronisation attributes.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPSyncInfoResponse : ECMPUserResponse
    {
        /// <summary>The attributes answered and their raw values.</summary>
        public Dictionary<T_SYNC_INFO_ATTRIBUTE, object> AttributeInfo { get; } = new Dictionary<T_SYNC_INFO_ATTRIBUTE, object>();

        // The attributes answered (null: not asked for or not known).
        public byte? SyncStatus { get; set; }

        public ulong? GrandmasterEUI { get; set; }

        public uint? MotionCycleTime { get; set; }

        public uint? JitterThreshold { get; set; }

        public int? JitterFromGM { get; set; }

        public uint? PTPTime { get; set; }

        public T_SYNC_INFO_PROTOCOL_LAYER? ProtocolLayer { get; set; }

        public T_SYNC_INFO_DELAY_METHOD? DelayMethod { get; set; }

        public T_SYNC_INFO_ONE_STEP_TWO_STEP? OneStepTwoStep { get; set; }

        public byte? InhibitDriveSync { get; set; }

        public byte? PreferredSyncMaster { get; set; }

        public byte? ClockDomain { get; set; }

        public uint? SyncStableWindow { get; set; }

        /// <summary>Whether the device is the grandmaster clock (with the MAC address attribute).</summary>
        public bool IsGrandMaster { get; set; }
    }
}

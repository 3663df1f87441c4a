using System.Collections.Generic;
using FenveZa.CommsServer;

namespace FenveZa.OfflineCyclicData.Monitoring.Messages
{
    /// <summary>
    /// Different Sync Info messages, for different phases of the monitor lifetime.
    /// </summary>
    internal class SyncInfoGetRequest : EcmpSyncInfoGetRequest
    {
        internal SyncInfoGetRequest(IEnumerable<T_SYNC_INFO_ATTRIBUTE> attributes)
            : base(attributes)
        { }

        internal static SyncInfoGetRequest SingleRead()
        {

            // Read once; the period and the task set limits are not polled again.
            var list = new List<T_SYNC_INFO_ATTRIBUTE>()
            {
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_HR_SOURCE_OPTION, //hr Source
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_MAX_NUM_EVENTS, //Max Number of Events - used to derive max task sets
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_SYNC_PERIOD, //Sync Period in ns - non changing
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_SYNC_SIZE, // sync size
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_RATE_RATIO, // rate ratio
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_MIN_TASK_SET_TIME, // minimum task set time
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_MAX_TASK_SET_TIME, // maximum task set time
                    T_SYNC_INFO_ATTRIBUTE.SYNCA_SYNC_SOURCE
            };

            return new SyncInfoGetRequest(list);
        }

        internal static SyncInfoGetRequest Monitored()
        {
            // Polled each cycle because these values can change on a restart or a change of
            // values.
            var list = new List<T_SYNC_INFO_ATTRIBUTE>()
            {
                T_SYNC_INFO_ATTRIBUTE.SYNCA_MIN_SYNC_TIME, //Min sync time - polled as can change on restart or change of values
                T_SYNC_INFO_ATTRIBUTE.SYNCA_MAX_SYNC_TIME, //Max sync time - polled as can change on restart or change of values
                T_SYNC_INFO_ATTRIBUTE.SYNCA_DIAG_INFO //Diagnotics Information bit flags
            };

            return new SyncInfoGetRequest(list);
        }

        /// <summary>
        /// The status attribute on its own, for cheap status polling.
        /// </summary>
        internal static SyncInfoGetRequest Status()
        {
            var list = new List<T_SYNC_INFO_ATTRIBUTE>()
            {
                T_SYNC_INFO_ATTRIBUTE.SYNCA_STATUS // Sync Status
            };

            return new SyncInfoGetRequest(list);
        }
    }
}

/*
 * Pairs a device ID with its original interval and a requested new one, and reports whether the
 * new value counts as a change.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;

    public class DeviceModIntervalItem
    {
        public Guid DeviceID { get; set; }
        public int OriginalInterval { get; set; }
        public int NewInterval { get; set; }

        public bool IntervalModified
        {
            get
            {
                // Zero means no new value was set. For example, with original 10, a new value of 0
                // or 10 gives false and a new value of 20 gives true.
                return !(NewInterval == 0 || (NewInterval == OriginalInterval));
            }
        }

        public DeviceModIntervalItem()
        {
        }

        public DeviceModIntervalItem(Guid deviceId, int origInterval)
        {
            DeviceID = deviceId;
            OriginalInterval = origInterval;
        }
    }
}

/*
 * Schedules one address monitor. It is due at once when created, is reset to the base interval
 * after a successful pass, and after each failed pass waits one more base interval, capped at five
 * seconds.
 */
using System;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Helper class to store stuff about link monitor (mostly for waiting between doing stuff).
    /// </summary>
    internal class ProcessInfo
    {
        private TimeSpan _defaultProcessInterval;

        private static TimeSpan MaxPollPeriod { get { return TimeSpan.FromSeconds(5); } }

        public TimeSpan WaitMs { get; set; }

        public DateTime ProcessAt { get; private set; }

        public ProcessInfo(TimeSpan defaultInterval)
        {
            this._defaultProcessInterval = defaultInterval;
            this.WaitMs = defaultInterval;
            this.ProcessAt = DateTime.Now;
        }

        public void Processed(bool success)
        {
            if (success)
            {
                this.WaitMs = this._defaultProcessInterval;
            }
            else
            {
                var newWait = this.WaitMs.Add(this._defaultProcessInterval);
                // Example: with a 1 s base, successive failures wait 2, 3, 4, 5, then 5 s.
                this.WaitMs = newWait < MaxPollPeriod ? newWait : MaxPollPeriod;
            }

            // The next due time counts from when the pass finished, not from when it was due.
            this.ProcessAt = DateTime.Now.Add(this.WaitMs);
        }
    }
}

using System.Timers;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// A server timer that can be started over again from its full interval (027's lengthy
    /// operation monitor).
    /// </summary>
    public class TimerEx : Timer
    {
        public TimerEx(double interval)
            : base(interval)
        {
        }

        /// <summary>Stops the timer and starts it again, so the next Elapsed comes a whole Interval later.</summary>
        public void Restart()
        {
            Stop();
            Start();
        }
    }
}

// Written from its callers in the visual editor (one scheduler shared by every editor): runs each
// online editor's monitoring tick at that editor's update rate on the UI thread, and runs a tick
// early when the editor asks for it (Boost: after a click or a key, so the change shows at once).
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal class VisualScheduler
	{
		public delegate void TimerTickDelegate();

		private readonly Dictionary<TimerTickDelegate, Timer> _timers = new Dictionary<TimerTickDelegate, Timer>();
		private readonly Dictionary<Timer, int> _rates = new Dictionary<Timer, int>();

		/// <summary>Calls <paramref name="tick"/> every <paramref name="nTimeMs"/> milliseconds until it is detached.</summary>
		public void AttachToTimer(int nTimeMs, TimerTickDelegate tick)
		{
			DetachFromTimer(tick);
			int nRate = nTimeMs > 0 ? nTimeMs : 1;
			Timer timer = new Timer { Interval = nRate };
			timer.Tick += (sender, e) =>
			{
				timer.Interval = _rates[timer];
				tick();
			};
			_timers[tick] = timer;
			_rates[timer] = nRate;
			timer.Start();
		}

		public void DetachFromTimer(TimerTickDelegate tick)
		{
			if (_timers.TryGetValue(tick, out Timer timer))
			{
				timer.Stop();
				timer.Dispose();
				_timers.Remove(tick);
				_rates.Remove(timer);
			}
		}

		/// <summary>Runs the next tick of an attached delegate as soon as the message loop gets to it.</summary>
		public void Boost(TimerTickDelegate tick)
		{
			if (_timers.TryGetValue(tick, out Timer timer))
			{
				timer.Stop();
				timer.Interval = 1;
				timer.Start();
			}
		}
	}
}

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace FenveZa.BririNia
{
	internal static class AsyncUtils
	{
		/// <summary>
		/// Runs the specified fn on the <see cref="Dispatcher.CurrentDispatcher"/> after 
		/// a timeout given in milliseconds.
		/// </summary>
		/// <param name="msec"></param>
		/// <param name="fn"></param>
		public static void DelayCall(int msec, Action fn)
		{
			// Captured here on the calling thread, because inside the task CurrentDispatcher would
			// return the pool thread's dispatcher.
			var dispatcher = Dispatcher.CurrentDispatcher;
			var timerTask = new Task(() =>
			{
				// Sleeps a pool thread rather than the UI thread, so the caller returns at once.
				Thread.Sleep(msec);
				dispatcher.BeginInvoke(fn);
			});
			timerTask.Start();
		}
	}
}

/*
 * Keeps at most one splash form in a static field. Show creates it only when none exists, Close
 * disposes of it and clears it, and SetStatusInfo does nothing until Show has run.
 */
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio
{
	internal class Splasher
	{
		private static PELTELOR.ElreVia.Main.Splash _form;

		public static void Show()
		{
			if (_form != null)
				return;

			_form = new PELTELOR.ElreVia.Main.Splash();
			_form.Show();
		}

		public static void Close()
		{
			if (_form == null)
				return;

			_form.Close();
			_form = null;
		}

		public static void SetStatusInfo(string stProfile, string stCurrentJob, int nCompletedJobs, int nTotalJobs)
		{
			if (_form == null)
				return;

			_form.SetStatusInfo(stProfile, stCurrentJob, nCompletedJobs, nTotalJobs);
			// This pumps pending window messages so the splash repaints while the caller keeps the
			// UI thread busy.
			Application.DoEvents();
		}
	}
}

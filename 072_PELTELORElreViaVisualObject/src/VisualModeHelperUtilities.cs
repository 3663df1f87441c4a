using System;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>What the visual manager reads of the libraries an application references, written from its caller.</summary>
	internal static class VisualModeHelperUtilities
	{
		/// <summary>
		/// The library of the list ("Title, Version (Company)") with the title and company of the one looked for, in any
		/// version; bOverriden: its version is another. Null where the list holds none.
		/// </summary>
		internal static string FindCorrelatingLibIf(string stLibrary, string[] libraries, out bool bOverriden)
		{
			bOverriden = false;
			string stKey = TitleAndCompany(stLibrary);
			string found = (libraries ?? new string[0]).FirstOrDefault(l => string.Equals(TitleAndCompany(l), stKey, StringComparison.OrdinalIgnoreCase));
			if (found != null)
				bOverriden = !string.Equals(found.Trim(), stLibrary.Trim(), StringComparison.OrdinalIgnoreCase);
			return found;
		}

		/// <summary>"Title, Version (Company)" without the version.</summary>
		private static string TitleAndCompany(string stLibrary)
		{
			int comma = stLibrary.IndexOf(',');
			int paren = stLibrary.IndexOf('(');
			string stTitle = (comma < 0 ? stLibrary : stLibrary.Substring(0, comma)).Trim();
			string stCompany = paren < 0 ? string.Empty : stLibrary.Substring(paren).Trim();
			return stTitle + " " + stCompany;
		}
	}

	/// <summary>A measurement of the steps of a run, written to the debug output.</summary>
	internal class TimeMeasurement
	{
		private readonly string _stName;
		private readonly System.Diagnostics.Stopwatch _watch = System.Diagnostics.Stopwatch.StartNew();

		internal TimeMeasurement(string stName)
		{
			_stName = stName;
		}

		internal void MeasureStep(string stStep) =>
			System.Diagnostics.Debug.WriteLine(string.Format("{0}: {1} after {2} ms", _stName, stStep, _watch.ElapsedMilliseconds));
	}
}

using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>Collects the messages of making a visualization, with their positions.</summary>
	internal class VisuMessageManager
	{
		private readonly List<KeyValuePair<string, long>> _warnings = new List<KeyValuePair<string, long>>();

		internal void AddWarning(string stText, long lSourcePosition)
		{
			_warnings.Add(new KeyValuePair<string, long>(stText, lSourcePosition));
		}
	}
}

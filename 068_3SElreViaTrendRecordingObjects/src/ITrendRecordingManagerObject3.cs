using System.Collections.Generic;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The trend-recording manager with the trend recordings below it.
	/// </summary>
	public interface ITrendRecordingManagerObject3 : ITrendRecordingManagerObject
	{
		/// <summary>The trend recordings below the manager, in tree order.</summary>
		IEnumerable<ITrendRecordingObject2> TrendRecord { get; }
	}
}

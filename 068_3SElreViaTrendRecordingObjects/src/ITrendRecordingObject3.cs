using System;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.VisualElem.Trace.Common;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>Written from its callers (the visual editor's trend element).</summary>
	public interface ITrendRecordingObject3 : ITrendRecordingObject2
	{
		ETrendRecordingMode RecordingMode { get; set; }

		uint IntervalTimeValue { get; set; }

		ETimeUnits IntervalTimeUnit { get; set; }

		short IntervalTaskPriority { get; set; }
	}
}

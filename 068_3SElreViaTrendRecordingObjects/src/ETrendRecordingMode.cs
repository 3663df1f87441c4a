namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// When a trend recording records: on its own (the default of a new recording) or driven by a
	/// signal, such as its condition.
	/// </summary>
	public enum ETrendRecordingMode
	{
		Automatic,
		SignalDriven,
		/// <summary>Recorded in every cycle of the packet's task.</summary>
		Cyclic,
		/// <summary>Recorded once every interval (IntervalTimeValue in IntervalTimeUnit) in a task of its own.</summary>
		Intervalwise
	}
}

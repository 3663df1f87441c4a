namespace FenveZa.MachineControlStudio.MonitoringProviders
{
	/// <summary>
	/// An interface for storing metric values.
	/// </summary>
	public interface ITaskMetricValue
	{
		#region Public Properties

		/// <summary>
		/// Gets/sets the value of the task metric observation.
		/// </summary>
		double Value
		{
			get;
			// Nothing here holds the value within the metric's MinimumValue and MaximumValue.
			set;
		}
		#endregion
	}
}

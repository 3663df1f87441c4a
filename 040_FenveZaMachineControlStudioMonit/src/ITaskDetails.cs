namespace FenveZa.MachineControlStudio.MonitoringProviders
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	using _3S.ElreVia.TaskConfig;

	#endregion

	/// <summary>
	/// Describes a task on target.
	/// </summary>
	/// <remarks>This object should implement Clone_internal for deep cloning of the data.</remarks>
	public interface ITaskDetails : ICloneable
	{
		#region Public Properties

		/// <summary>
		/// Gets the ID of the task.
		/// </summary>
		Guid Id
		{
			get;
		}

		/// <summary>
		/// Gets the metrics associated with this task.
		/// </summary>
		IList<KeyValuePair<ITaskMetric, ITaskMetricValue>> Metrics
		{
			// Pairs are kept as a list, not a dictionary, so the same metric may appear more than
			// once and order is kept.
			get;
		}

		/// <summary>
		/// Gets the name of the task.
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether the task supports monitoring.
		/// </summary>
		/// <value>A value indicating whether the task supports monitoring.</value>
		/// <remarks>If the task is a serial task or freewheeling task, then it is not supported.</remarks>
		bool SupportsMonitoring
		{
			// Tasks reporting false, such as serial or freewheeling ones, should not be expected
			// to carry usable metric values.
			get;
		}

		/// <summary>
		/// Gets a value indicating the type of task that this task is.
		/// </summary>
		KindOfTask TaskType
		{
			get;
		}
		#endregion
	}
}

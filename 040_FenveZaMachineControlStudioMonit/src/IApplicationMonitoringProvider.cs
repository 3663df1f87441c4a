namespace FenveZa.MachineControlStudio.MonitoringProviders
{
	using System;
	using System.Collections.Generic;

	/// <summary>
    /// Describes the types of resources that can be reset.
    /// </summary>
    public enum ResourceResetMode
    {
        /// <summary>
        /// Reseting of resources is not supported.
        /// </summary>
        None,

        /// <summary>
        /// Reseting of resources into a per task list.
        /// </summary>
        PerTask,

        /// <summary>
        /// Reseting of resoures happens as a whole for an application.
        /// </summary>
        PerApplication
    }

	/// <summary>
    /// An interface for monitoring providers related to an application.
    /// </summary>
    public interface IApplicationMonitoringProvider : IMonitoringProvider
    {
        /// <summary>
        /// This is fired when the application status changes.
        /// </summary>
        event EventHandler<ApplicationStatusChangedEventArgs> ApplicationStatusChanged;

        /// <summary>
        /// This is fired when a task has changed.
        /// </summary>
        event EventHandler<TaskChangedEventArgs> TaskChanged;

        /// <summary>
        /// This is fired when the task list has changed.
        /// </summary>
        event EventHandler TaskListChanged;

        /// <summary>
        /// Gets the resource reset mode supported by this provider.
        /// </summary>
        ResourceResetMode ResourceResetMode { get; }

        /// <summary>
        /// A string representing the status of the application.
        /// </summary>
        string StatusString { get; }

        /// <summary>
        /// The tasks described by this monitoring provider.
        /// </summary>
        IEnumerable<ITaskDetails> Tasks { get; }

        /// <summary>
        /// Initializes this monitoring provider with a given application.
        /// </summary>
        /// <param name="applicationId">The application object whose tasks will be monitored.</param>
        /// <returns>True in case of success. False in case of failure to initialize the plugin.</returns>
        bool Initialize(Guid applicationId);

        /// <summary>
        /// Reset the specified metrics
        /// </summary>
        /// <param name="taskMetricDictionary">The dictionary of tasks to metrics to reset.</param>
        /// <returns>True if it successfully reset the metrics.</returns>
        bool Reset(IDictionary<Guid, List<string>> taskMetricDictionary);
    }
}

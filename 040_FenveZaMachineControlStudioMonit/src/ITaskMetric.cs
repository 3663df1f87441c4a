namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    /// <summary>
    /// A common interface for representing a task metric.
    /// </summary>
    public interface ITaskMetric
    {
        /// <summary>
        /// Gets/sets the display name of the task metric.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets/sets the maximum value.
        /// </summary>
        double MaximumValue { get; set; }

        /// <summary>
        /// Gets/sets the minimum value.
        /// </summary>
        double MinimumValue { get; set; }

        /// <summary>
        /// Gets/sets the name of the task metric.
        /// </summary>
        /// <remarks>
        /// The name of a task metric is the property name in the target object, for examle
        /// IEC_TIME.MinTaskCycleTime. This field is to help the task monitor plugin find the metr
        ///ic on the target properly.
        /// </remarks>
        string Name { get; set; }

        /// <summary>
        /// Gets/sets the units of the metric.
        /// </summary>
        string Units { get; set; }

        /// <summary>
        /// Gets/sets the value format.
        /// </summary>
        string ValueFormat { get; set; }
    }
}

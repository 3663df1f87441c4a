namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    using System;

    /// <summary>
    /// An event args class containing a task.
    /// </summary>
    public class TaskChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The details for this task.
        /// </summary>
        private ITaskDetails _taskDetails;

        /// <summary>
        /// Initialises a new instance of the <see cref="TaskChangedEventArgs"/> class. Sets the task to the specified task.
        /// </summary>
        /// <param name="taskDetails">The task associated with this task changed event.</param>
        public TaskChangedEventArgs(ITaskDetails taskDetails)
        {
            // The task is held by reference, not cloned, so later changes to it show through this
            // event; handlers wanting a snapshot can call Clone.
            _taskDetails = taskDetails;
        }

        /// <summary>
        /// Gets the task associated with this event.
        /// </summary>
        public ITaskDetails TaskDetails
        {
            get { return _taskDetails; }
        }
    }
}

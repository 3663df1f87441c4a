using System;
using System.Collections.Generic;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Delegate for one update
    /// </summary>
    /// <param name="results">results object</param>
    public delegate void TaskMonitorUpdateDelegate(ApplicationMonitorResult results);

    /// <summary>
    /// Delegate for health status
    /// </summary>
    /// <param name="monitorHealthy">Flag describing whether the monitor is considered healthy</param>
    /// <param name="statusText">Text yielding detail as to the reason for the healthy flag being what it is</param>
    public delegate void TaskMonitorStatusChangedDelegate(bool monitorHealthy, string statusText);

    /// <summary>
    /// Interface for an Ingapplication monitor 
    /// </summary>
    public interface INgaApplicationMonitor
    {
        /// <summary>
        /// Flag describing whether the monitor is running or not
        /// </summary>
        bool IsMonitoring { get; }

        /// <summary>
        /// Start monitoring using supplied items
        /// </summary>
        /// <param name="itemsToMonitor">collection of ApplicationMonitorItems describing what should be included in the scope for monitoring for a single update</param>
        /// <param name="interval">Interval between updates in ms</param>
        void Start(IEnumerable<ApplicationMonitorItems> itemsToMonitor, double interval);

        /// <summary>
        /// Stops monitoring
        /// </summary>
        void Stop();

        /// <summary>
        /// Indicates that this monitor has been updated with new data - should be called in the GUI thread to avoid synchronization issues
        /// </summary>
        event TaskMonitorUpdateDelegate MonitorUpdate;

        /// <summary>
        /// Indicates that the health of this monitor has changed - should be called in the GUI thread to avoid synchronization issues
        /// </summary>
        event TaskMonitorStatusChangedDelegate StatusChanged;
    }
}

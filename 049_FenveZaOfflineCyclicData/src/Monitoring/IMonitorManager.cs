using System;
using System.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// An online data monitor.
    /// 
    /// </summary>
    /// <remarks>Warning the caller is required to dispose of this</remarks>
    public interface IMonitorManager : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value to indicate whether there are any monitors registered and are actively being updated or if this monitor manager is being controlled elsewhere
        /// </summary>
        Boolean IsMonitoring { get; }

        /// <summary>
        /// return a monitor of TMonitor requests an IMonitor of type TMonitor
        /// </summary>
        /// <param name="meta">the monitor meta information</param>
        /// <typeparam name="TMonitor">Type of monitor</typeparam>
        /// <returns>Type of TMonitor that uses the monitor source provided in meta</returns>
        TMonitor RequestMonitor<TMonitor>(IMetaObject meta) where TMonitor:class;

        /// <summary>
        /// Notifies the monitor manager that the current monitor no longer requires monitoring<br />
        /// this may or may not result in the the physical monitoring of the requested instance of monitor
        /// </summary>
        /// <typeparam name="TMonitor">The type of monitor </typeparam>
        /// <param name="meta">the meta information for that monitored item</param>
        /// <param name="monitor">Monitor to release</param>
        /// <returns>True if the release manager succeeded in dropping the request</returns>
        bool ReleaseMonitor<TMonitor>(IMetaObject meta, TMonitor monitor) where TMonitor:class;

        /// <summary>
        /// Notifies the monitor to begin actively polling the comms 
        /// server or a monitor to return data for the registered monitors
        /// </summary>
        /// <param name="period">polling period</param>
        /// <returns>True if polling has started, false if monitor already polling</returns>
        Boolean StartMonitoring(TimeSpan period);

        /// <summary>
        /// Notifies the monitor to stop active polling the comms server or a
        /// monitor to return data for the registered monitors
        /// </summary>
        /// <returns>True if polling stopped, false if already stopped</returns>
        Boolean StopMonitoring();

        /// <summary>
        /// Notifies the monitor to pause polling the comms server or a monitor to return data
        /// </summary>
        /// <exception cref="InvalidOperationException" />
        /// <exception cref="ComponentException" />
        void Pause();

        /// <summary>
        /// Notifies the monitor to resume polling the comms server or a monitor to return data
        /// </summary>
        /// <exception cref="ComponentException" />
        void Resume();
        
        /// <summary>
        /// Identifiers a change in monitoring state, listen to this to determine when to enable/disable controls should instrumentation become apparent
        /// </summary>
        event EventHandler MonitorStateChanged;
    }
}

using _3S.ElreVia.Core.Objects;
using System;

namespace FenveZa.ElreVia.Comms.Trips
{
    /// <summary>
    /// Implementers raise PropertyChanged for state such as IsTripped and Timeout, and whoever
    /// creates the manager must dispose it.
    /// </summary>
    public interface ITripManager : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        #region IsTripped
        bool IsTripped { get; }
        #endregion IsTripped

        #region Timeout
        bool Timeout { get; }
        #endregion Timeout
        
        bool IsDeviceHealthy { get; }

        /// <summary>
        /// Exposed as an ObservableCollection so bound views see trips added or removed without
        /// re-reading the property.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<IBasicTrip> Trips { get; }

        /// <summary>
        /// One of the two Initialise overloads sets up the manager; the first takes a device id and
        /// a parameter value manager, the second takes a meta object.
        /// </summary>
        void Initialise(string deviceId, IParameterValueManager valueManager);
        void Initialise(IMetaObject meta);

        /// <summary>
        /// Resets the drive.
        /// </summary>
        /// <returns>Indication of drive reset set command acceptance.</returns>
        bool ResetDrive();

        /// <summary>
        /// Resets a hardware trip.
        /// </summary>
        void ResetHardwareTrip();

        /// <summary>
        /// Refresh the manager trips.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Starts the monitoring.  Behavioural depends on the manager implementation.
        /// </summary>
        void StartMonitoring();

        /// <summary>
        /// Stops the monitoring.  Behavioural depends on the manager implementation.
        /// </summary>
        void StopMonitoring();

        /// <summary>
        /// Gets the active trip.
        /// </summary>
        /// <value>The active trip.</value>
        IBasicTrip ActiveTrip { get; }
    }
}

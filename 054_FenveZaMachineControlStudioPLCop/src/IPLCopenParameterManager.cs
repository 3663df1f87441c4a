using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using System;
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    /// <summary>
    /// Interface defining access by CT Comms of ELREVIA device comms, and ELREVIA communications state
    /// </summary>
    public interface IPLCopenParameterManager : IDisposable
    {
        /// <summary>
        /// CT Comms interface for device parameter reads/writes by MCi PLCopen comms setup and so on
        /// </summary>
        IParameterValueManager ParameterManager { get; }

        /// <summary>
        /// ELREVIA comms line state
        /// </summary>
        bool CommsState { get; }

        /// <summary>
        /// This flag shows whether polling is active for the currently selected device.
        /// </summary>
        bool MonitoringActive { get; set; }

        /// <summary>
        /// Reinitialises the device port settings of the parameter manager, to be called by PLCopenMCi when the device
        /// being communicated with has changed 
        /// </summary>
        /// <param name="device">The new _3S.ElreVia.DeviceObject.IDeviceObject interface to be communicated with</param>
        /// <returns>Whether the identifier and protocol for this connection are valid</returns>
        bool ReInitialiseForDevice(IDeviceObject device);

        /// <summary>
        /// Interface through which to add remove a polled PLCopen parameter through its menu and parameter numbers
        /// </summary>
        /// <param name="menu">Menu number of a PLCopen parameter</param>
        /// <param name="parameter">Parameter number of a PLCopen parameter</param>
        /// <param name="remove">Whether wish to remove - set as false if addinging a new parameter</param>
        void AddRemoveParameter(int menu, int parameter, bool remove);

        /// <summary>
        /// Interface to add or remove a collection of polled PLCopen parameters
        /// </summary>
        /// <param name="plCopenParameterCollection">The PLCopen parameters to add or remove</param>
        /// <param name="remove">Whether wish to remove - set as false if adding new parameters</param>
        void AddRemoveParameters(IEnumerable<IPLCopenParameter> plCopenParameterCollection, bool remove);

        /// <summary>
        /// This is the current set of polled parameters as maintained by AddRemoveParameter and
        /// AddRemoveParameters.
        /// </summary>
        List<IPLCopenParameter> Parameters { get; }

        /// <summary>
        /// Raised when the comms line state has changed
        /// </summary>
        event EventHandler CommsStateChanged;
    }

    /// <summary>
    /// The menu and parameter identifier for a PLCopen parameter
    /// </summary>
    public interface IPLCopenParameter
    {
        /// <summary>
        /// The menu number together with Parameter identifies a single PLCopen parameter on the
        /// device.
        /// </summary>
        int MenuNumber { get; }

        /// <summary>
        /// This is the parameter number within the menu given by MenuNumber.
        /// </summary>
        int Parameter { get; }
    }
}

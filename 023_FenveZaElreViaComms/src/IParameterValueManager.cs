using System;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Describes a class capable of reading and writing drive parameters
    /// </summary>
    public interface IParameterValueManager : IDisposable
    {
        #region IsInitialised

        /// <summary>
        /// Returns whether the class has been successfully initialised
        /// </summary>
        bool IsInitialised { get; }

        #endregion

        #region IsConnected

        /// <summary>
        /// Returns whether the class is connected to the device
        /// </summary>
        bool IsConnected { get; }

        #endregion

        #region Initialise
        /// <summary>
        /// Initialises the class to communicate with a particular device
        /// </summary>
        /// <param name="protocol">
        /// Protocol used to communicate with the device
        /// </param>
        /// <param name="address">
        /// Address of the device to communicate with
        /// </param>
        /// <returns>Returns true if the operation was successful</returns>
        bool Initialise(Protocol protocol, CommsAddress address);
        #endregion

        #region ReadValue

        /// <summary>
        /// Reads the value of a parameter including its value, fixed decimal places
        /// and engineering units
        /// </summary>
        /// <param name="menu">ACID Menu</param>
        /// <param name="parameter">ACID Parameter</param>
        /// <returns>Returns the parameter information if the read was successful
        /// If not will return a default ParameterValue.  Use the filled property
        /// to distinguish if successful (true) or unsuccessful (false)</returns>
        ParameterWithType ReadValue(int menu, int parameter);

        /// <summary>
        /// Reads the value of a parameter including its value, fixed decimal places
        /// and engineering units
        /// </summary>
        /// <param name="slot">Slot</param>
        /// <param name="menu">ACID Menu</param>
        /// <param name="parameter">ACID Parameter</param>
        /// <returns>Returns the parameter information if the read was successful
        /// If not will return a default ParameterValue.  Use the filled property
        /// to distinguish if successful (true) or unsuccessful (false)</returns>
        ParameterWithType ReadValue(int slot, int menu, int parameter);

        #endregion

        #region WriteValue

        /// <summary>
        /// Writes the value of a parameter
        /// </summary>
        /// <param name="menu">ACID Menu</param>
        /// <param name="parameter">ACID Parameter</param>
        /// <param name="value">Parameter value being written</param>
        /// <returns>Returns the access status of the write</returns>
        T_PARAMETER_ACCESS_STATUS WriteValue(int menu, int parameter, ParameterWithType value);

        /// <summary>
        /// Writes the value of a parameter
        /// </summary>
        /// <param name="slot">Slot</param>
        /// <param name="menu">ACID Menu</param>
        /// <param name="parameter">ACID Parameter</param>
        /// <param name="value">Parameter value being written</param>
        /// <returns>Returns the access status of the write</returns>
        T_PARAMETER_ACCESS_STATUS WriteValue(int slot, int menu, int parameter, ParameterWithType value);

        #endregion

        #region AddParameterValueMonitor

        /// <summary>
        /// Adds a parameter to the monitor
        /// </summary>
        /// <param name="menu">ACID Menu</param>
        /// <param name="parameter">ACID Parameter</param>
        void AddParameterValueMonitor(int menu, int parameter, bool isDrive = true);

        /// <summary>
        /// Adds a parameter to the monitor
        /// </summary>
        /// <param name="slot">Slot holding the module</param>
        /// <param name="menu">ACID Menu</param>
        /// <param name="parameter">ACID Parameter</param>
        void AddParameterValueMonitor(int slot, int menu, int parameter, bool isDrive = true);

        #endregion

        #region RemoveParameterValueMonitor

        /// <summary>
        /// Removed a parameter from the monitor
        /// </summary>
        /// <param name="menu">ACID Menu</param>
        /// <param name="parameter">ACID Parameter</param>
        void RemoveParameterValueMonitor(int menu, int parameter);

        #endregion

        #region SendTunnelFrame(TunnelFrameRequest tunnelRequest)

        /// <summary>
        /// Send tunnel frame request to the target and returnes the status of the 
        /// the resultant data from the NgaServer
        /// </summary>
        /// <param name="tunnelRequest">The Request to be sent to the server</param>
        /// <returns>Tunnelframe response containing the tunnel frame request and a flag if the request 
        /// was successful or not.</returns>
        TunnelFrameResponse SendTunnelFrame(TunnelFrameRequest tunnelRequest);

        #endregion

        /// <summary>
        /// Event fires after the monitored parameters have been updated in the target
        /// </summary>
        event MonitoredValueChangeEventHandler MonitoredValueChanged;
    }
}

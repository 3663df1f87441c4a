using System;
using FenveZa.ElreVia.Comms;
using CommsServer = FenveZa.CommsServer;
using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Basic facade exposing methods for connecting to, and identifying a device, as well as utility functions that can be performed on a connected device.
    /// </summary>
    public interface INgaOnlineService : IDisposable
    {
        /// <summary>
        /// Returns true if we are connected to a device, else false
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Returns an IParameterValueManager that can be used to monitor and query parameters on the device
        ///   Is only valid when we are connected, returns null otherwise
        /// </summary>
        IParameterValueManager GetParameterValueManager();

        /// <summary>
        /// Returns an ApplicationMonitor that can be used to monitor the performance of the device
        ///   Is only valid when we are connected, returns null otherwise
        /// </summary>
        INgaApplicationMonitor GetApplicationMonitor();

        /// <summary>
        /// Connects to the device with the given address
        /// </summary>
        /// <param name="deviceAddress">A device address (CT device address or gateway device address or any implementation of ICommsDeviceAddress)</param>
        /// <returns>True if things were going well on the target, false if an error occurred</returns>
        bool Connect(IDeviceAddress deviceAddress);

        /// <summary>
        /// Disconnects from the device
        /// </summary>
        /// <returns>True if things were going well on the target, false if an error occurred</returns>
        bool Disconnect();

        /// <summary>
        /// Resets any worst case figures on the device's application resources
        ///   Can suffer execution time life cycle if target has thrown exceptions
        /// </summary>
        /// <returns>True if things were going well on the target, false if an error occurred</returns>
        bool ResetApplicationResourceWorstCase();

        /// <summary>
        /// Reads the device software version details, including the UniqueDeviceDescription if present
        /// </summary>
        /// <returns>
        /// Null if things were going badly on the target, otherwise a version object containing details from the last version query
        ///   See TargetSoftwareVersion
        ///   See UniqueDeviceDescriptionVersion
        /// </returns>
        IDeviceVersion ReadTargetVersion();

        /// <summary>
        /// Deletes a named file resident in the drive nv media.
        /// </summary>
        /// <param name="fileName">name of the file to delete</param>
        /// <returns>true if sucessful, false if unsuccessful</returns>
        bool DeleteFile(string fileName);
    }
}

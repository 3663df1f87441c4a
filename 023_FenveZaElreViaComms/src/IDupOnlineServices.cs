using _3S.ElreVia.Core.Online;
using System;
using System.IO;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Delegate for respond read status
    /// </summary>
    public delegate void ReadStatusEventHandler(
        ApplicationState appState,
        OperatingState opState,
        ushort usArea,
        int iOffset);

    /// <summary>
    /// Delegate for respond file download complete.
    /// </summary>
    public delegate void FileDownloadDoneEventHandler();

    /// <summary>
    /// Delegate for respond file upload complete.
    /// </summary>
    public delegate void FileUploadDoneEventHandler();

    /// <summary>
    /// Delegate for respond Read Monitoring Values atomic Response
    /// </summary>
    public delegate void ReadMonitoringValuesEventHandler(DupMonitoringExpressionsList monExList);
    
    /// <summary>
    /// Expose the shared ElreVia online services implementation from the DUP backend.
    /// </summary>
    public interface IDupOnlineServices
    {
        #region Properties
        /// <summary>
        /// Raised when the read status request has completed.
        /// </summary>
        event ReadStatusEventHandler ReadStatusDone;

        /// <summary>
        /// Raised when a file download has completed.
        /// </summary>
        event FileDownloadDoneEventHandler FileDownloadDone;

        /// <summary>
        /// Raised when a file upload has completed.
        /// </summary>
        event FileUploadDoneEventHandler FileUploadDone;

        /// <summary>
        /// Raised when a read monitoring values request has completed.
        /// </summary>
        event ReadMonitoringValuesEventHandler ReadMonitoringValuesDone;

        #endregion Properties

        #region Device Information Page

        /// <summary>
        /// Gets the target ident.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="deviceId">The device id.</param>
        /// <param name="deviceVersion">The device version.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="vendorName">Name of the vendor.</param>
        /// <param name="nodeName">Name of the node.</param>
        /// <returns><c>true</c> if successful, otherwise <c>false</c>.</returns>
        bool GetTargetIdent(out uint deviceType, out IDeviceId deviceId, out IDeviceVersion deviceVersion, out string deviceName, out string vendorName, out string nodeName);

        /// <summary>
        /// Gets the application information.
        /// </summary>
        /// <param name="info">The application information retrieved.</param>
        /// <returns><c>true</c> if succesful, otherwise <c>false</c>.</returns>
        bool GetApplicationInformation(out IOnlineApplicationInfo info);

        #endregion Device Information Page

        #region Devices Page

        /// <summary>
        /// Connects to the device with the specified gateway params and device address.
        /// </summary>
        /// <param name="gatewayParams">The gateway params.</param>
        /// <param name="deviceAddress">The device address.</param>
        /// <returns><c>true</c> if connection succeeds, otherwise <c>false</c>.</returns>
        bool Connect(IGatewayParams gatewayParams, IDeviceAddress deviceAddress);

        /// <summary>
        /// Connects to the device with address checks - duplicate addresses are reported.
        /// </summary>
        /// <param name="gatewayParams">The gateway parameters.</param>
        /// <param name="deviceAddress">The device address.</param>
        /// <param name="duplicateAddresses">if set to <c>true</c> [duplicate addresses].</param>
        /// <returns><c>true</c> if successful, otherwise <c>false</c>.</returns>
        bool ConnectWithAddressCheck(IGatewayParams gatewayParams, IDeviceAddress deviceAddress, out bool duplicateAddresses);

        /// <summary>
        /// Determines whether this instance is connected to the specified address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>
        ///   <c>true</c> if this instance is connected to the specified address; otherwise, <c>false</c>.
        /// </returns>
        bool IsConnectedToAddress(IDeviceAddress address);

        /// <summary>
        /// Disconnects from device.
        /// </summary>
        /// <param name="address">The device address.</param>
        /// <returns><c>true</c> if succeeds, otherwise <c>false</c>.</returns>
        bool DisconnectFromDevice(IDeviceAddress address);

        #endregion Devices Page

        #region General Online Functions

        /// <summary>
        /// Log in to the application on the device.
        /// </summary>
        /// <param name="guidCode">Guid of the application code.</param>
        /// <param name="guidData">Guid of the application data.</param>
        /// <param name="sessionId">Session id if login is successful.</param>
        /// <returns><c>true</c> if login succeeds, otherwise <c>false</c>.</returns>
        bool Login(out Guid guidCode, out Guid guidData, out uint sessionId);

        /// <summary>
        /// Log out from the application.
        /// </summary>
        /// <returns><c>true</c> when succeeds, otherwise <c>false</c>.</returns>
        bool Logout();

        /// <summary>
        /// Start the application. 
        /// </summary>
        /// <returns><c>true</c> if application start succeeds, otherwise <c>false</c>.</returns>
        bool StartApplication(ApplicationStartOption option = ApplicationStartOption.Run);

        /// <summary>
        /// Stop the application.
        /// </summary>
        /// <returns><c>true</c> if application stop succeeds, otherwise <c>false</c>.</returns>
        bool StopApplication();

        /// <summary>
        /// Resets the target warm.
        /// </summary>
        /// <returns><c>true</c> if a reset is requested, otherwise <c>false</c>.</returns>
        bool ResetWarm();

        /// <summary>
        /// Writes variables to device.
        /// </summary>
        /// <param name="variablesToWrite">An array of variables to write.</param>
        /// <returns><c>true</c> if write performed successfully, otherwise <c>false</c>.</returns>
        bool WriteVariables(Variable[] variablesToWrite);

        /// <summary>
        /// Read status from device.
        /// </summary>
        /// <returns><c>true</c> if read status and post message, otherwise <c>false</c>.</returns>
        bool ReadStatus();

        /// <summary>
        /// Download data.
        /// </summary>
        /// <param name="data">Data to be downloaded.</param>
        bool Download(Stream data);

        /// <summary>
        /// Download a file.
        /// </summary>
        /// <param name="data">File data.</param>
        /// <param name="stFileName">Name of the file.</param>
        bool DownloadFile(Stream data, string stFileName);

        /// <summary>
        /// Cancels the file download.
        /// </summary>
        /// <returns><c>true</c> if successful, otherwise <c>false</c>.</returns>
        bool CancelFileDownload();

        /// <summary>
        /// Upload a file.
        /// </summary>
        /// <param name="data">Stream to put data to.</param>
        /// <param name="stFileName">Name of the file.</param>
        bool UploadFile(Stream data, string stFileName);

        /// <summary>
        /// Cancels the file upload.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        bool CancelFileUpload();

        /// <summary>
        /// Reads from device monitoring values.  
        /// </summary>
        /// <param name="monExList">Monitoring expression list</param>
        /// <returns>
        /// <c>true</c> if the request is posted, otherwise <c>false</c>.
        /// </returns>
        bool ReadMonitoringValues(DupMonitoringExpressionsList monExList);

        /// <summary>
        /// Check if the user program is protected (encrypted).
        /// set to fasle if the function is not supported
        /// </summary>
        bool UserProgramIsProtected();
        #endregion General Online Functions

        /// <summary>
        /// Gets the parameter value manager.
        /// </summary>
        FenveZa.ElreVia.Comms.IParameterValueManager GetParameterValueManager();

        /// <summary>
        /// Deletes the user program.
        /// </summary>
        bool DeleteUserProgram();
    }
}

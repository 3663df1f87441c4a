/*
 * Presents an IO device object as an online device that the framework can log in to and out of.
 * Initialize must run first to store the device object GUID and the wrapped online device. Connect
 * and Disconnect go through SharedConnect and SharedDisconnect. These raise the before and after
 * login or logout events, send an identify request with SendRequest, and update IsConnected and
 * the session id. The device object is resolved again from the primary project on every access, so
 * it follows the project's current state. Gateway and property queries are forwarded to the
 * wrapped device, and identity data comes from the device object.
 */
namespace FenveZa.ElreVia.Comms.Online_Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Device;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.ElreVia.Comms.Exceptions;
    using FenveZa.ElreVia.Comms.Properties;
    using FenveZa.CommsServer;

    // Interface Implementation Reference v3.6.4.4 section 6.1.8
    [TypeGuid("{193A6F40-36DF-4630-BBF4-1226CA1566B7}")]
    internal partial class IoOnlineDevice
        : _3S.ElreVia.Core.Online.IOnlineDeviceWrapper
    {
        /// <summary>
        /// Empty until Initialize; used to resolve the device object and passed in every login and
        /// logout event argument.
        /// </summary>
        private System.Guid _guidDeviceObject = System.Guid.Empty;
        /// <summary>
        /// Set with an as-cast, so it holds null when the supplied device is not an
        /// IOnlineDevice17; GetGatewayInUse and HasProperty forward to it.
        /// </summary>
        private IOnlineDevice17 _onlDevToWrap;
        /// <summary>
        /// Zero while disconnected and 17 after a successful connect; exposed as an int through
        /// SessionId.
        /// </summary>
        private uint _dwSessionId;

        // Init/Exit **********************************************************************************
        // 6.1.8.1.2
        public void Initialize(System.Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap)
        {
            // Both arguments are checked before any field is written, so a rejected call leaves
            // the previous GUID and wrapped device in place. An empty GUID is reported as
            // ArgumentNullException, the same as a null device.
            if (guidDeviceObject == System.Guid.Empty)
            {
                throw new ArgumentNullException("guidDeviceObject");
            }
            else
            {
                if (onlinedeviceToWrap is null)
                {
                    throw new ArgumentNullException("onlinedeviceToWrap");
                }
            }

            this._guidDeviceObject = guidDeviceObject;

            this._onlDevToWrap = onlinedeviceToWrap as IOnlineDevice17;
        }

#region Internal properties

        /// <summary>
        /// Each read calls GetDeviceObjectFromGuid again, so a missing object or one of the wrong
        /// type raises ArgumentException instead of yielding null.
        /// </summary>
        internal IDeviceObject DeviceObject
        {
            get
            {
                return this.GetDeviceObjectFromGuid();
            }
        }

#endregion

        /// <summary>
        /// The owner argument is passed along, but SharedConnect does not use it, so every caller
        /// shares one connection state.
        /// </summary>
        public void Connect()
        {
            this.SharedConnect(this);
        }

        // ----------------------------------------------------------------------------------------------
        public IAsyncResult BeginConnect(
            AsyncCallback callback,
            object state)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public void EndConnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public void Disconnect()
        {
            // Like Connect, this routes through the shared path; a subscriber that vetoes the
            // logout leaves the device connected.
            this.SharedDisconnect(this);
        }

        // ----------------------------------------------------------------------------------------------
        public IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.1.4    
        // ----------------------------------------------------------------------------------------------
        public void EndDisconnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        // service ************************************************************************************
        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
        {
            // A call made before a successful SharedConnect fails with DeviceNotConnectedException
            // carrying the not-logged-in resource text.
            if (!this.IsConnected)
            {
                throw new DeviceNotConnectedException(FenveZa.ElreVia.Comms.Properties.Resources.DeviceNotLoggedIn);
            }

            return null;
        }

        // ----------------------------------------------------------------------------------------------
        public ITaggedServiceWriter CreateService(
            long lCommandGroup,
            int nCommand,
            int nProtocolId)
        {
            // Same connection precondition as the two-argument overload; the protocol id plays no
            // part in the check.
            if (!this.IsConnected)
            {
                throw new DeviceNotConnectedException(FenveZa.ElreVia.Comms.Properties.Resources.DeviceNotLoggedIn);
            }

            return null;
        }

        public ICustomServiceWriter CreateCustomService(
            long lCommandGroup,
            int nCommand,
            int nProtocolId)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public IServiceReader ExecuteService(IServiceWriter service)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public IAsyncResult BeginExecuteService(
            IServiceWriter service,
            AsyncCallback callback,
            object state)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        #region misc properties

        /// <summary>
        /// Paging arguments are ignored: for example, a start index of 5 with a count of 0 still
        /// returns the full one-entry list.
        /// </summary>
        public string[] ReadApplicationList(int nStartIndex, int nMaxCount)
        {
            // support the new call as well...just return everything
            return this.ReadApplicationList();
        }

        public string[] ReadApplicationList()
        {
            // The device always reports exactly one application, named Configuration.
            return new string[1]
            {
                "Configuration"
            };
        }

        /// <summary>
        /// Has an empty body, so deleting any name leaves the list from ReadApplicationList
        /// unchanged.
        /// </summary>
        public void DeleteApplication(string stApplication)
        {
        }

        /// <summary>
        /// Becomes true only after identification succeeds in SharedConnect, and false in
        /// SharedDisconnect unless a subscriber vetoes the logout.
        /// </summary>
        public bool IsConnected { get; private set; }

        // ----------------------------------------------------------------------------------------------
        public int SessionId
        {
            get
            {
                // The uint is cast to int; the only values assigned here are 0 and 17, so the cast
                // never changes them.
                return (int)this._dwSessionId;
            }
        }

        #endregion

        #region Delegates and Events

        /// <summary>
        /// The Before events let subscribers veto by setting Exception on OnlineCancelEventArgs2. A
        /// veto aborts login with that exception, but it ends logout silently.
        /// </summary>
        public event BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        public event AfterDeviceLoginEventHandler AfterDeviceLogin;

        public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        public event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        #endregion

        // ----------------------------------------------------------------------------------------------
        public void WriteVariables(IOnlineVarRef[] variables)
        {
            // Not applicable in this instance
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.2.1
        public void GetServiceStatus(
            IAsyncResult asyncres,
            out int nStatus,
            out byte byScalingFactor,
            out int nItemsComplete,
            out int nTotalItems)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.2.2
        public IFileDownload CreateFileDownload(Stream file, string stTargetFileName)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.2.3                                
        public IFileUpload CreateFileUpload(Stream file, string stRuntimeFileName)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.2                            
        public IOnlineVarRef[] PreparedVarRefs { get; private set; }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.4
        public IDirectoryFunctionService CreateDirFunctionService()
        {
            return null;
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.5
        public ILoggerServiceHandler CreateLoggerServiceHandler()
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public IAsyncResult BeginSharedConnect(
            object owner,
            AsyncCallback callback,
            object state)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public void EndSharedConnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public void SharedConnect(object owner)
        {
            // The login sequence is: notify and allow a veto, resolve the device and its address,
            // identify the device, check its category, update the state, then notify completion.
            // Any failure throws before IsConnected changes.
            if (this.BeforeDeviceLogin is not null)
            {
                // Signal the client that we are about to login
                OnlineCancelEventArgs2 canargs = new OnlineCancelEventArgs2(this._guidDeviceObject, this);
                this.BeforeDeviceLogin(this, canargs);
                // A subscriber's exception is rethrown unchanged, so a veto stops login before the
                // device object or the network is touched.
                if (canargs.Exception is not null)
                {
                    throw canargs.Exception;
                }
            }

            if (this.DeviceObject is null)
            {
                throw new Exception("Unable to get device to connect.");
            }

            // Only an ICTDeviceAddress is accepted; a null address or any other address type fails
            // with instructions to set the address in the gateway editor. Here the address is used
            // for this check and for the error texts.
            ICTDeviceAddress address = (this.DeviceObject.CommunicationSettings.Address as ICTDeviceAddress);
            if (address is null)
            {
                throw new DeviceConnectFailedException("Coupler communication address not available, please double click the IO device and set the communications address via the gateway editor.");
            }

            // attempt to connect
            ECMPIdentifyResponse id;
            // The identify request asks for the Category attribute. Success needs both a Complete
            // status and a non-null response; either failing leads to
            // DeviceConnectFailedException.
            var status = this.SendRequest<ECMPIdentifyResponse>(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.Category), out id);
            if (status != T_RESPONSE_STATUS.Complete || id is null)
            {
                // specific reason
                string reason = string.Format("Failed to connect to device ({0}) - {1}", address.CreateCommsAddress(), status);
                // A timeout gets its own message. Any other status is named in the generic text,
                // so a status other than Complete gives "Failed to connect to device (address) -
                // status".
                if (status == T_RESPONSE_STATUS.Timeout)
                {
                    reason = string.Format("Timeout attempting to connect to {0}", address.CreateCommsAddress());
                }

                // failed
                throw new DeviceConnectFailedException(reason);
            }

            // The responding device must report the EMU category; otherwise the exception text
            // lists the expected device name from the device description and the attribute data
            // actually returned.
            if (id.Category != T_IDENTIFY_CATEGORY.EMU)
            {
                // invalid
                System.Text.StringBuilder message = new System.Text.StringBuilder("Unexpected device type detected:");
                message.AppendLine(string.Format("          Expected : {0}", this.DeviceObject.DeviceInfo.Name));
                message.AppendLine(string.Format("          Detected : {0}", id.AttributeData));
                throw new DeviceConnectFailedException(message.ToString());
            }

            // update our members
            this.IsConnected = true;
            // The session id is the fixed value 17 for every successful login, not a value
            // negotiated with the device.
            this._dwSessionId = 17;

            // Raised only after IsConnected and the session id are set, so handlers already see
            // the connected state.
            if (this.AfterDeviceLogin is not null)
            {
                // Signal any client that we have now completed login
                this.AfterDeviceLogin(this, new OnlineEventArgs(this._guidDeviceObject));
            }
        }

        // ----------------------------------------------------------------------------------------------
        public IAsyncResult BeginSharedDisconnect(
            object owner,
            AsyncCallback callback,
            object state)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public void EndSharedDisconnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public void SharedDisconnect(object owner)
        {
            // Logout mirrors login, except that a veto returns quietly and leaves IsConnected and
            // the session id untouched.
            if (this.BeforeDeviceLogout is not null)
            {
                // Signal the client that we are about to logout
                OnlineCancelEventArgs2 canargs = new OnlineCancelEventArgs2(this._guidDeviceObject, this);
                this.BeforeDeviceLogout(this, canargs);
                if (canargs.Exception is not null)
                {
                    // the client cancelled the operation!
                    // NO exceptions here...
                    return;
                }
            }

            // update members
            this.IsConnected = false;
            // The session id goes back to 0, so SessionId reports 0 until the next successful
            // connect.
            this._dwSessionId = 0;

            // Raised after the state is cleared, so handlers see the device as disconnected.
            if (this.AfterDeviceLogout is not null)
            {
                // Signal any client that we have now completed logout
                this.AfterDeviceLogout(this, new OnlineEventArgs(this._guidDeviceObject));
            }
        }

        #region Unsupported functions

        public void SetDeviceIdentification(IDeviceIdentification deviceId)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public System.Guid GetGatewayInUse()
        {
            // Forwarded to the wrapped device stored by Initialize.
            return this._onlDevToWrap.GetGatewayInUse();
        }

        // ----------------------------------------------------------------------------------------------
        public IDeviceAddress GetDeviceAddressInUse()
        {
            // Returns the configured address whatever its type; unlike SharedConnect, it does not
            // require an ICTDeviceAddress.
            return this.DeviceObject.CommunicationSettings.Address;
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.8
        public void AddMonitoringExpression(IMonitoringExpression monexp)
        {
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.8
        public void RemoveMonitoringExpression(IMonitoringExpression monexp)
        {
        }

        public bool HasProperty(TargetProperties tarp)
        {
            // Property support is answered by the wrapped device, not by this wrapper.
            return this._onlDevToWrap.HasProperty(tarp);
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.10                        
        public IDeviceUserManagement CreateUserManagement()
        {
            // The management object receives this wrapper, so it works on this connection.
            return new DeviceUserManagement(this);
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.11
        public IDeviceRightsManagement CreateRightsManagement()
        {
            // Like CreateUserManagement, this hands over the same wrapper instance.
            return new DeviceRightsManagement(this);
        }

        // ----------------------------------------------------------------------------------------------
        public void ReadApplicationList(out string[] names, out ApplicationState[] states)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory)
        {
            // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.18
            return null;
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.19
        public void LoadBootApplication(string stAppName)
        {
            throw new NotImplementedException();
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.20
        public void RegisterBootApplication(string stAppName)
        {
            throw new NotImplementedException();
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.27                    
        public string LoggedOnUsername { get; private set; }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.28
        public string LoggedOnPassword { get; private set; }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.30
        public void ResetOrigin()
        {
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.32
        public void ReadApplicationList2(
            int nStartIndex,
            int nMaxCount,
            out string[] appNames,
            out IOnlineApplicationInfo[] appInfos)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.34            
        public void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.37            
        public IPLCShellServiceHandler CreatePLCShellServiceHandler()
        {
            return null;
        }

        // Interface Implementation Reference v3.6.4.4 section 6.1.8.3.46                    
        public int CommunicationBufferSize { get; private set; }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.4.1                        
        public System.Guid DeviceObjectGuid
        {
            get
            {
                return this._guidDeviceObject;
            }
        }

        // ----------------------------------------------------------------------------------------------

        public void ForceDisconnect()
        {
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.4.7        
        public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
        {
            // Each of these four lines reads DeviceObject again, so the device object is resolved
            // four times per call. The node name is the project object's name, not a value read
            // from the device.
            stDeviceName = this.DeviceObject.DeviceInfo.Name;
            stVendorName = this.DeviceObject.DeviceInfo.Vendor;
            stNodeName = this.DeviceObject.MetaObject.Name;
            return this.DeviceObject.DeviceIdentification;
        }

        public IAsyncResult BeginExecuteThreadedService(
            IServiceWriter service,
            AsyncCallback callback,
            object state,
            int nThreadID)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.4.10        
        // to replace IOnlineDevice2.CreateMonitoring2ReadStatement
        public byte[] CreateReadMonitoringService(IVarRef varRef, int id)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        public IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out UInt32 uiByteSize)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.4.20       
        public byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        // ----------------------------------------------------------------------------------------------
        // Interface Implementation Reference v3.6.4.4 section 6.1.8.4.21
        public IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out UInt32 uiByteSize, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public long MonitoringIntervalTicks { get; private set; }

        public bool AreStatusAndMonitoringUpdatesSuspended { get; set; }

        public IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout)
        {
            throw new NotImplementedException();
        }

        /// <summary>Switch mode between run/stop/service</summary>
        /// <param name="mode">The new mode</param>
        public void SwitchOperatingMode(DeviceOperatingMode mode)
        {
            throw new NotImplementedException();
        }

        public void Wink()
        {
            // The null-conditional chain and the type test make Wink do nothing when there are no
            // settings, no address, or an address that is not an ICTDeviceAddress. A device GUID
            // that cannot be resolved still throws from DeviceObject.
            var address = this.DeviceObject?.CommunicationSettings?.Address as ICTDeviceAddress;
            if (address is not null)
            {
                // wink
                var networkHelper = FenveZa.MachineControlStudio.Common.Helpers.CoreHelper.CreateInstanceSafe<INetworkHelper>(FenveZa.MachineControlStudio.Common.Guids.ObjectGuids.Mcs.NetworkHelper);
                networkHelper.Wink(address);
            }
        }

        public bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode)
        {
            throw new NotImplementedException();
        }

        public DeviceOperatingMode OperatingMode { get; private set; }

        public Version RuntimeSystemVersion { get; private set; }

        #endregion

        #region Helper functions

        /// <summary>
        /// Looks up the stored GUID in the primary project. It throws ArgumentException when no
        /// object exists or when the object is not an IDeviceObject, naming the actual type in the
        /// second case, so callers never receive null.
        /// </summary>
        private IDeviceObject GetDeviceObjectFromGuid()
        {
            int handle = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObjectOwner = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(handle, this._guidDeviceObject);
            if (metaObjectOwner is null)
            {
                throw new ArgumentException("Not a valid object id", "DeviceId");
            }

            IDeviceObject deviceObject = metaObjectOwner.Object as IDeviceObject;
            if (deviceObject is null)
            {
                throw new ArgumentException(string.Format("DeviceId must be a valid id for an IDeviceObject (instead of a {0})!", metaObjectOwner.Object.GetType().FullName));
            }

            return deviceObject;
        }

        #endregion
    }
}

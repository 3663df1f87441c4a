using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FenveZa.ElreVia.Comms.Properties;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.ElreVia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.Elrevia.Comms
{
	/// <summary>
	/// Represents a online device.
	/// </summary>
	[_3S.ElreVia.Core.Components.TypeGuid("{6F3007CA-6CD2-4e8d-BB37-3A2B67C2386C}")]
	internal partial class CTOnlineDevice : IOnlineDeviceWrapper, IOnlineDevice, IOnlineDevice17, IOnlineDevice16, IOnlineDevice15, IOnlineDevice14, IOnlineDevice13, IOnlineDevice12, IOnlineDevice11, IOnlineDevice10, IOnlineDevice9, IOnlineDevice8, IOnlineDevice7, IOnlineDevice6, IOnlineDevice5, IOnlineDevice4, IOnlineDevice3, IOnlineDevice2
	{
		#region Fields

		/// <summary>
		/// Guid that identifies the device object.
		/// </summary>
		Guid _guidDeviceObject = Guid.Empty;
		/// <summary>
		/// Channel used to send services to the device.
		/// </summary>
        IChannel _channel;
        /// <summary>
        /// Online manager instance.
        /// </summary>
        private readonly IOnlineManager? _onlmgr = SystemInstances.OnlineMgr;

        /// <summary>
        /// A flag that specify if there is a connection to the device.
        /// </summary>
        bool _connected;

        /// <summary>
        /// List of owners used for connect and disconnect.
        /// </summary>
        DeviceOwnerList _owners = new DeviceOwnerList();

		/// <summary>
		/// Lock object used when connect and disconnect.
		/// </summary>
		readonly object _lockObject =  new object();

		/// <summary>
		/// Flag indicating that we are currently disconnecting
		/// </summary>
		bool _disconnecting;

        /// <summary>
        /// True if load application was called during this connection
        /// </summary>
        bool _bApplicationDownloaded;

        /// <summary>
        /// The gateway we are connected to
        /// </summary>
        private IGateway? _gateway;

        /// <summary>
        /// Session id of the connection
        /// </summary>
        private uint _dwSessionId;

		/// <summary>
		/// Address of device in the gateway network
		/// </summary>
        private IDeviceAddress? _deviceAddress;

        /// <summary>
        /// Device identification assigned explicitly.
        /// </summary>
        private IDeviceIdentification? _explicitDeviceId;

        #endregion


        #region IOnlineDeviceWrapper Members

        private IOnlineDevice17? _onlDevToWrap;

		/// <summary>
		/// Initialized the instance. Called after instance was created.
		/// </summary>
		/// <param name="guidDeviceObject">Guid for the device object.</param>
		/// <param name="onlinedeviceToWrap">Instance of the interface IOnlineDevice.</param>
        public void Initialize(Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap)
        {
            // An empty guid is rejected with ArgumentNullException, the same as a null device.
            if (guidDeviceObject == Guid.Empty)
            {
                throw new ArgumentNullException(nameof(guidDeviceObject));
            }
            if (onlinedeviceToWrap == null)
            {
                throw new ArgumentNullException(nameof(onlinedeviceToWrap));
            }

            this._guidDeviceObject = guidDeviceObject;
            // The wrapped device is kept only as IOnlineDevice17. If the device passed in does not
            // implement it, the field is null and every forwarded call below fails.
            _onlDevToWrap = onlinedeviceToWrap as IOnlineDevice17;

        }


        /// <summary>
        /// Returns whether the device is connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // The connection state comes from the online service for the stored address, not
                // from the _connected flag.
                return _deviceAddress != null && DupOnlineServices.GetOnlineService(this).IsConnectedToAddress(_deviceAddress);
            }
        }

        public int SessionId
        {
            get
            {
                // The session id is stored as uint, so values above int.MaxValue would come back
                // negative.
                return (int)_dwSessionId;
            }
        }

        /// <summary>
        /// Connect synchronously to a device.
        /// </summary>
        public void Connect()
		{
            // The device itself acts as the owner of the shared connection.
            SharedConnect(this);
        }

		/// <summary>
		/// Disconnect synchronously from the device.
		/// </summary>
		public void Disconnect()
		{
			// The cast to object selects the single-argument shared disconnect, which is not
			// forced.
			SharedDisconnect((object) this);
		}

        /// <summary>
        /// Create a service for a communication command.
        /// </summary>
        /// <param name="lCommandGroup">Command group to use.</param>
        /// <param name="nCommand">The command id to use.</param>
        /// <returns></returns>
		/// <exception cref="DeviceNotConnectedException">If no connection to the device exist.</exception>
        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
        {
            if (!IsConnected)
            {
                throw new DeviceNotConnectedException(Resources.DeviceNotLoggedIn);
            }

            return null!;
        }

        /// <summary>
        /// Create a service for a communication command with protocol id.
        /// </summary>
        /// <param name="lCommandGroup">Command group to use.</param>
        /// <param name="nCommand">The command id to use.</param>
        /// <returns></returns>
        /// <param name="nProtocolId"></param>
		/// <exception cref="DeviceNotConnectedException">If no connection to the device exist.</exception>
        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            if (!IsConnected)
            {
                throw new DeviceNotConnectedException(Resources.DeviceNotLoggedIn);
            }

            return null!;
        }

        /// <summary>
        /// Creates a custom service writer.
        /// </summary>
        /// <param name="lCommandGroup">Command group identifier.</param>
        /// <param name="nCommand">Command identifier.</param>
        /// <param name="nProtocolId">Protocol identifier.</param>
        /// <returns></returns>
        public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            if (!IsConnected)
            {
                throw new DeviceNotConnectedException(Resources.DeviceNotLoggedIn);
            }

            return new CTCustomServiceWriter();
        }
        /// <summary>
        /// Synchronously sends a custom service (without guaranteed delivery).
        /// </summary>
        /// <param name="service">The service writer.</param>
        /// <returns>A service reader.</returns>
        /// <exception cref="OnlineManagerException">If there was an error executing the service.</exception>
        public IServiceReader ExecuteService(IServiceWriter service)
        {
            // This is the synchronous form, made from Begin/End with no callback or state.
            return EndExecuteService(BeginExecuteService(service, null, null));
        }

        /// <summary>
        /// Sends a custom service to the device (without guaranteed delivery).
        /// </summary>
        /// <param name="service">The service writer.</param>
        /// <param name="callback">The callback for completion of this call.</param>
        /// <param name="state">A custom state.</param>
        /// <returns>The IAsyncResult that was created by this call.</returns>
        public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
        {
            try
            {
                Stream requestStream = _channel.CreateRequestStream();
                BinaryWriter writer = new BinaryWriter(requestStream);
                ((IServiceNodeWriter)service).WriteTo(writer);
                writer.Flush();

                ExecuteServiceAsyncResult result = new ExecuteServiceAsyncResult(service, callback, state);
                // The result object rides along as the async state, and OnServiceExecuted reads it
                // back from AsyncState.
                IAsyncResult channelAsyncResult = _channel.BeginSendRequest(OnServiceExecuted, result, requestStream);
                result.ChannelAsyncResult = channelAsyncResult;

                // When the channel finishes at once, no callback arrives from the channel, so the
                // reply is processed here on the calling thread.
                if (channelAsyncResult.CompletedSynchronously)
                {
                    OnServiceExecuted(channelAsyncResult, true);
                }

                return result;
            }
            catch (GWNotConnectedException)
            {
                // A lost gateway or device closes the session (forced) before the exception
                // reaches the caller.
                Disconnect(true, Resources.GatewayNotConnected);
                throw;
            }
            catch (DeviceNotConnectedException)
            {
                Disconnect(true, Resources.DeviceNotConnected);
                throw;
            }

        }

        /// <summary>
        /// Delegate that is called for service reply.
        /// </summary>
        /// <param name="asyncResult"></param>
        private void OnServiceExecuted(IAsyncResult asyncResult)
        {
            OnServiceExecuted(asyncResult, false);
        }

        /// <summary>
        /// Delegate that is called for service reply.
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <param name="bCompletedSynchronously"></param>
        private void OnServiceExecuted(IAsyncResult asyncResult, bool bCompletedSynchronously)
        {
            // This is always the ExecuteServiceAsyncResult passed into BeginSendRequest.
            ExecuteServiceAsyncResult result = (ExecuteServiceAsyncResult)asyncResult.AsyncState;
            try
            {
                result.ReplyStream = new SeekableInputStream(_channel.EndSendRequest(asyncResult));
                result.ByteOrder = _channel.ByteOrder;
                result.SetComplete(bCompletedSynchronously, null);
            }
            catch (GWNotConnectedException e)
            {
                // Failures are stored in the result rather than thrown, because this can run on a
                // channel thread. EndExecuteService rethrows them to the caller.
                Disconnect(true, Resources.GatewayNotConnected);
                result.SetComplete(bCompletedSynchronously, e);

            }
            catch (DeviceNotConnectedException e)
            {
                Disconnect(true, Resources.DeviceNotConnected);
                result.SetComplete(bCompletedSynchronously, e);

            }
            catch (Exception e)
            {
                result.SetComplete(bCompletedSynchronously, e);
            }
        }

        /// <summary>
        /// Ends a previously started operation by BeginSendService.
        /// </summary>
        /// <param name="asyncResult">The IAsyncResult that has been returned by an earlier call to BeginSendService.</param>
        /// <returns>A service reply, if the request was success, <c>null</c> otherwise.</returns>
        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            // This blocks until the reply or a failure has been recorded, so the synchronous
            // ExecuteService waits here.
            asyncResult.AsyncWaitHandle.WaitOne();

            ExecuteServiceAsyncResult result = (ExecuteServiceAsyncResult)asyncResult;
            if (result.Exception != null)
            {
                throw result.Exception;
            }
            // The reply stream is rewound because it was filled while the channel wrote to it,
            // which left it positioned at the end.
            result.ReplyStream.Position = 0;
            return new CTServiceReader(result.ReplyStream, result.ByteOrder);
        }

        /// <summary>
        /// Reads a list with applications on a online device. This function doesn't open the connection to the device.
        /// </summary>
		/// <param name="nStartIndex">Index of the first application.</param>
		/// <param name="nMaxCount">Maximum number of loaded application names.</param>
        /// <returns>The application names.</returns>
        public string[] ReadApplicationList(int nStartIndex, int nMaxCount)
        {
            return new string[] { "Application" };

        }

        /// <summary>
        /// Reads a list with applications on a online device. This function doesn't open the connection to the device.
        /// </summary>
        /// <returns>The application names.</returns>
        public string[] ReadApplicationList()
        {
            // The list is read from index 0 with no upper limit on the count.
            return ReadApplicationList(0, int.MaxValue);
        }

		/// <summary>
		/// Event occurs before device login.
		/// </summary>
		public event BeforeDeviceLoginEventHandler? BeforeDeviceLogin;

		/// <summary>
		/// Event occurs after device login.
		/// </summary>
		public event AfterDeviceLoginEventHandler? AfterDeviceLogin;

		/// <summary>
		/// Event occurs before device logout.
		/// </summary>
        public event BeforeDeviceLogoutEventHandler? BeforeDeviceLogout;

		/// <summary>
		/// Event occurs after device logout.
		/// </summary>
        public event AfterDeviceLogoutEventHandler? AfterDeviceLogout;

		/// <summary>
		/// Closes the connection to the device.
		/// </summary>
		/// <param name="callback">The callback for completion of this call. If the paerameter is a null reference, no callback will be used.</param>
		/// <param name="state">A custom state.</param>
		/// <returns>An IAsyncResult that references the asynchronous send.</returns>
		public IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Ends a previously started operation by BeginDisconnect.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult that has been returned by an earlier call to BeginDisconnect.</param>
		public void EndDisconnect(IAsyncResult asyncResult)
		{
			throw new Exception("The method or operation is not implemented.");
		}


		/// <summary>
		/// Deletes the selected user-application from the device.
		/// </summary>
		public void DeleteApplication(string stApplication)
		{
            IDupOnlineServices? onlSvcs = DupOnlineServices.GetOnlineService(this);
            if (onlSvcs != null)
            {
                onlSvcs.DeleteUserProgram();
            }
        }

		/// <summary>
		/// Opens the connection to the device.
		/// </summary>
		/// <param name="callback">The callback for completion of this call. If the paerameter is a null reference, no callback will be used.</param>
		/// <param name="state">A custom state.</param>
		/// <returns>An IAsyncResult that references the asynchronous send.</returns>
		public IAsyncResult BeginConnect(AsyncCallback callback, object state)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Ends a previously started operation by BeginConnect.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult that has been returned by an earlier call to BeginConnect.</param>
		public void EndConnect(IAsyncResult asyncResult)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Reads the prepared variables from the debug info.
		/// </summary>
        public IOnlineVarRef[] PreparedVarRefs
        {
            get 
            { 
				return _onlDevToWrap.PreparedVarRefs;
            }
        }

		/// <summary>
		/// Writes prepared values to the Application's variables in the device.
		/// </summary>
		/// <param name="variables">The variables to write.</param>
		/// <exception cref="ApplicationNotLoggedInException">If no ApplicationObject is active or no connection to the device exists.</exception>
		public void WriteVariables(IOnlineVarRef[] variables)
		{
			if (!IsConnected) // Device not logged in.
				throw new ApplicationNotLoggedInException(Resources.ApplicationNotLoggedIn);


			IMonitoringExpression[]
				monEpGlobals = SystemInstances.OnlineMgr.GetMonitoringExpressions(variables);

			List<IMonitoringExpression>
				prepared = new List<IMonitoringExpression>();

			List<Variable>
				variablesToWrite = new List<Variable>();

			for (int i = 0; i < monEpGlobals.Length; i++)
            {
				// Only variables that have a prepared value, are not forced and occupy at least
				// one byte are written.
				if (monEpGlobals[i].PreparedValue != null && !monEpGlobals[i].Forced
					&& monEpGlobals[i].VarRef.AddressInfo.Size > 0)
				{
					// The global scope is built from the application found below this device
					// object. The variable's data offset is resolved inside that scope.
					IScope scope = SystemInstances.LanguageModelMgr.
						GetCompileContext(
							((IOnlineApplicationObject)ProjectHelper.FindObjectBelow<IApplicationObject>(this.DeviceObjectGuid))
						.ApplicationGuid).CreateGlobalIScope();

					int
						iOffset = monEpGlobals[i].VarRef.WatchExpression.DataLocation(scope).Offset;

					// The raw bytes are sent as they are, with no conversion, at the resolved
					// offset.
					byte[] adwValue = monEpGlobals[i].PreparedRawValue;

					prepared.Add(
							monEpGlobals[i]
						);

					variablesToWrite.Add(

						new Variable(iOffset, adwValue)
						);
				}
            }

		    // When nothing qualifies, no service is sent at all.
		    if (variablesToWrite.Count > 0)
		    {
		        DupOnlineServices.GetOnlineService(this).WriteVariables(variablesToWrite.ToArray());

		        // Prepared values are cleared only after the write has returned. If the write
		        // throws, they stay prepared and can be written again.
		        foreach (IMonitoringExpression m in prepared)
		        {
		            m.PreparedValue = null;
		        }
		    }
		}

        /// <summary>
        /// Gets status info for an async operation.
        /// </summary>
        /// <param name="asyncres">Result of an async operation.</param>
        /// <param name="nStatus">Status of the operation.</param>
        /// <param name="byScalingFactor">Scaling factor for the item counters.</param>
        /// <param name="nItemsComplete">Items (usally bytes) transfered.</param>
        /// <param name="nTotalItems">Total count of items (usally bytes) to transfer.</param>
        public void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
        {
            nStatus = 0;
            byScalingFactor = 0;
            nItemsComplete = 0;
            nTotalItems = -1;
        }

        /// <summary>
        /// Creates a FileDownload object.
        /// </summary>
        /// <param name="file">File to download.</param>
        /// <param name="stTargetFileName">Name of file on target.</param>
        /// <returns>The file download.</returns>
        public IFileDownload CreateFileDownload(Stream file, string stTargetFileName)
        {
            return new CTFileDownload(file, stTargetFileName, this);
        }

        /// <summary>
        /// Creates a FileUpload object.
        /// </summary>
        /// <param name="file">File to upload.</param>
        /// <param name="stRuntimeFileName">Name of file on target.</param>
        /// <returns>The file upload.</returns>
        public IFileUpload CreateFileUpload(Stream file, string stRuntimeFileName)
        {
            return new CTFileUpload(file, stRuntimeFileName, this);
        }
		#endregion

		#region internal Methods

        /// <summary>
        /// Fires the before device login event.
        /// </summary>
        /// <param name="args">The event args.</param>
        protected virtual void OnBeforeDeviceLogin(OnlineCancelEventArgs args)
        {
            if (BeforeDeviceLogin == null)
                return;

            // Handlers report a veto by setting args.Exception. It is rethrown here, which aborts
            // the login before any connection is made.
            BeforeDeviceLogin(this, args);
            if (args.Exception != null)
            {
                throw args.Exception;
            }
        }

        /// <summary>
        /// Fires the after device login event.
        /// </summary>
        /// <param name="args">The event args.</param>
        protected virtual void OnAfterDeviceLogin(OnlineEventArgs args)
        {
            if (AfterDeviceLogin != null)
                AfterDeviceLogin(this, args);
        }

        /// <summary>
        /// Shared connect functionality
        /// </summary>
        /// <param name="owner"></param>
        public void SharedConnect(object owner)
        {
            // The whole login sequence runs only for the first owner. Later owners just join the
            // existing connection.
            if (!_connected)
            {
                // fire the BeforeLogin event
                OnBeforeDeviceLogin(new OnlineCancelEventArgs(this.DeviceObjectGuid));

                try
                {
                    // Get the device object from the project
                    IDeviceObject devObj =GetDeviceObjectFromGuid(DeviceObjectGuid);

                    // Get the gateway
                    _gateway = SystemInstances.OnlineMgr.GetGateway(devObj.CommunicationSettings.Gateway);

                    // The device address is only taken from the settings when the gateway has a
                    // driver. Otherwise _deviceAddress keeps whatever value it already had.
                    if (_gateway != null && _gateway.Driver != null)
                    {
                        _deviceAddress = devObj.CommunicationSettings.Address;
                    }

                    // A missing gateway, a missing address or an address of zero length is treated
                    // as an invalid configuration before any connection attempt is made.
                    if (_gateway == null || _deviceAddress == null || _deviceAddress.Length == 0)
                    {
                        throw new InvalidOnlineConfigException(Resources.InvalidGatewayConfig);
                    }

                    // Connect to the gateway
                    _gateway.Connect();
                    
		            // Find and connect to target using address
                    bool bAddressChanged;
                    // This both finds the target through the gateway driver parameters and
                    // verifies its address. A false result aborts the login.
                    if (!DupOnlineServices.GetOnlineService(this).ConnectWithAddressCheck(_gateway.DriverParameters, _deviceAddress, out bAddressChanged))
		            {
			            throw new OnlineManagerException("No connection to the device");
                    }

					// The connected flag is set before the identity check. If the check fails, the
					// catch below still runs Disconnect on a device marked as connected.
					_connected = true;

                    // Reset the session id
                    _dwSessionId = 0;

                    // The session id stays 0 while the target identity is checked. A nonzero id is
                    // assigned only once the check has passed.
                    CheckTargetIdent();
					_dwSessionId = 17;

                    // hook up the load-events, to communicate successful loads
                    ((IOnlineManager2)_onlmgr).BeforeApplicationDownload +=
                        new BeforeApplicationDownloadEventHandler(BeforeApplicationDownload);
                    ((IOnlineManager2)_onlmgr).AfterApplicationDownload +=
                        new AfterApplicationDownloadEventHandler(AfterApplicationDownload);

                    // The after-login event fires only after the download handlers are hooked up
                    // and the identity check has passed.
                    OnAfterDeviceLogin(new OnlineEventArgs(this.DeviceObjectGuid));
                }
                catch (Exception)
                {
                    // Any failure after the before-login event tears down what was set up so far
                    // and rethrows. The owner is not added to the owner list in that case.
                    Disconnect();
                    throw;
                }
            }

            // The owner is added on every call, including when a connection already exists. Each
            // SharedConnect must be balanced by one SharedDisconnect with the same owner, because
            // the link is only closed when the owner count reaches zero.
            _owners.Add(owner);
        }

		/// <summary>
		/// Shared disconnect functionality.
		/// </summary>
		/// <param name="owner">Object of the owner from the Online device.</param>
		public void SharedDisconnect(object owner)
		{
			// Don't force disconnect
			SharedDisconnect(owner, false);
		}

		/// <summary>
		/// Shared disconnect functionality.
		/// </summary>
		/// <param name="owner">Object of the owner from the Online device.</param>
		/// <param name="force">Force a disconnect.</param>
		public void SharedDisconnect(object owner, bool force)
		{
			// remove the owner
			_owners.Remove(owner);

			// The link is only closed when the last owner leaves. An owner that was never added
			// still reduces the count to nothing if the list is already empty.
			if (_owners.Count == 0)
			{
				// The force flag is passed on unchanged, and an empty message is sent for a normal
				// shared disconnect.
				Disconnect(force, string.Empty);
			}
		}

		/// <summary>
		/// Optional method to explicitly assign the device identification of the target system. This method must not be called
		/// while the device or for more than once while the online device is connected. This method is useful to connect 
		/// to an online device without an existing device object in the project.
		/// </summary>
		/// <param name="deviceId">Device identification of the target system.</param>
		public void SetDeviceIdentification(IDeviceIdentification deviceId)
		{
			// An explicit identification is only allowed for an online device that is not linked
			// to a device object.
			if (this.DeviceObjectGuid != Guid.Empty)
			{
				throw new InvalidOperationException("This OnlineDevice is already linked to a device object.");
			}

			_explicitDeviceId = deviceId;
		}

		/// <summary>
		/// Starts an asynchronous shared disconnect.
		/// </summary>
		/// <param name="owner">Object of the owner from the Online device.</param>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		public IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state)
		{
            throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Ends a asynchronous shared disconnect.
		/// </summary>
		/// <param name="asyncResult"></param>
		public void EndSharedDisconnect(IAsyncResult asyncResult)
		{
            throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Starts an asynchronous shared connect.
		/// </summary>
		/// <param name="owner">Object of the owner from the Online device.</param>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		public IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Ends a asynchronous shared connect.
		/// </summary>
		/// <param name="asyncResult"></param>
		public void EndSharedConnect(IAsyncResult asyncResult)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

		#region IOnlineDevice3 Members

		/// <summary>
		/// Create a service object for extended directory file services.
		/// </summary>
		/// <returns>The dir function service wrapper object.</returns>
		public IDirectoryFunctionService CreateDirFunctionService()
		{
            return null;
		}

		/// <summary>
		/// Creates a logger service handler object.
		/// </summary>
		/// <returns>The service handler object.</returns>
		public ILoggerServiceHandler CreateLoggerServiceHandler()
		{
            return null;
		}

		#endregion

		#region IOnlineDevice4 Members


		public Guid GetGatewayInUse()
		{
			return _onlDevToWrap.GetGatewayInUse();
		}

        public IDeviceAddress GetDeviceAddressInUse()
		{
			return _onlDevToWrap.GetDeviceAddressInUse();
		}
		#endregion


		#region IOnlineDevice5 Members

		public void AddMonitoringExpression(IMonitoringExpression monexp)
		{
			_onlDevToWrap.AddMonitoringExpression(monexp);
		}

		public void RemoveMonitoringExpression(IMonitoringExpression monexp)
		{
			_onlDevToWrap.RemoveMonitoringExpression(monexp);
		}

		public bool HasProperty(TargetProperties tarp)
		{
			return _onlDevToWrap.HasProperty(tarp);
		}

		#endregion

		#region IOnlineDevice6 Members


		/// <summary>
		/// Creates in instance of the device management interface.
		/// </summary>
		public IDeviceUserManagement CreateUserManagement()
		{
			return new DeviceUserManagement(this);
		}

		#endregion

		#region IOnlineDevice7 Members

		public IDeviceRightsManagement CreateRightsManagement()
		{
			return new DeviceRightsManagement(this);
		}

		#endregion

		#region IOnlineDevice8 Members


		public int CommunicationBufferSize
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		#region IOnlineDevice9 Members

		public IPLCShellServiceHandler CreatePLCShellServiceHandler()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region IOnlineDevice10 Members

		public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region IOnlineDevice Members


		public void LoadBootApplication(string stAppName)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string LoggedOnPassword
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public string LoggedOnUsername => "";

        public void ReadApplicationList(out string[] names, out ApplicationState[] states)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void RegisterBootApplication(string stAppName)
		{
			throw new Exception("The method or operation is not implemented.");
		}
        
		public void ResetOrigin()
		{
			throw new Exception("The method or operation is not implemented.");
		}


		public void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos)
		{
			appNames = null!;
			appInfos = null!;
		}

		public void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos)
		{
			appNames = null!;
			appInfos = null!;
		}
		#endregion

		#region IOnlineDevice11 Members


		public void CheckTargetIdent()
		{
			GetTargetIdent(out _, out _, out _);
		}
        #endregion

        #region IOnlineDevice12 Members


        public IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID)
        {
            // The thread id is passed through unchanged to the wrapped device.
            return _onlDevToWrap.BeginExecuteThreadedService(service, callback, state, nThreadID);
        }

		#endregion

		#region IOnlineDevice13 Members


        public byte[] CreateReadMonitoringService(IVarRef varRef, int id)
        {
            return _onlDevToWrap.CreateReadMonitoringService(varRef, id);
        }

		#endregion

        #region IOnlineDevice14 Members


        public IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize)
        {
            return _onlDevToWrap.CreateMonitoring2ReadByteCode(varRef, out uiByteSize);
        }

        #endregion

        #region IOnlineDevice15 Members

        public bool AreStatusAndMonitoringUpdatesSuspended
        {
            get
            {
                return _onlDevToWrap.AreStatusAndMonitoringUpdatesSuspended;
            }
            set
            {
                _onlDevToWrap.AreStatusAndMonitoringUpdatesSuspended = value;
            }
        }

        public IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
        {
            return _onlDevToWrap.CreateMonitoring2ReadByteCode2(ai, out uiByteSize, out stErrorMsg);
        }

        public byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg)
        {
            return _onlDevToWrap.CreateReadMonitoringService2(ai, id, out stErrorMsg);
        }

        public long MonitoringIntervalTicks
        {
            get
            {
                return _onlDevToWrap.MonitoringIntervalTicks;
            }
        }

        #endregion

        #region methods ported from older plugin

        /// <summary>
        /// Only the gateway link is cycled here. Any exception, or a gateway that is still
        /// connected after Disconnect, gives false.
        /// </summary>
        public bool Reconnect()
        {
            try
            {
                if (_gateway != null)
                {
                    if (_gateway.IsConnected)
                    {
                        _gateway.Disconnect();
                    }

                    // If the gateway stays connected after Disconnect, the link is not reopened.
                    if (_gateway.IsConnected)
                    {
                        return false;
                    }

                    _gateway.Connect();

                    if (_gateway.IsConnected)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Fires the before device logout event.
        /// </summary>
        /// <param name="args">The event args.</param>
        protected virtual void OnBeforeDeviceLogout(OnlineCancelEventArgs args)
        {
            if (BeforeDeviceLogout == null)
                return;

            // As with login, a handler can cancel the logout by setting args.Exception, which is
            // rethrown here.
            BeforeDeviceLogout(this, args);
            if (args.Exception != null)
            {
                throw args.Exception;
            }
        }

        /// <summary>
        /// Fires the after device logout event.
        /// </summary>
        /// <param name="args">The event args.</param>
        protected virtual void OnAfterDeviceLogout(OnlineEventArgs args)
        {
            if (AfterDeviceLogout != null)
                AfterDeviceLogout(this, args);
        }

        /// <summary>
        /// Executed before application is downloaded. Used to reset 'idle' counter
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">cancel event args</param>
        private void BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            // The flag is cleared at the start of each download, so an aborted download leaves it
            // false.
            _bApplicationDownloaded = false;
        }

        /// <summary>
        /// Executed after application has been downloaded. Used to reset 'idle' counter
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">cancel event args</param>
        private void AfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            // The flag is set only when a download completes while this device is logged in,
            // because the handlers are attached during SharedConnect.
            _bApplicationDownloaded = true;
        }

        /// <summary>
        /// Returns the IDeviceObject for a given device guid.
        /// </summary>
        /// <param name="guidDeviceObject">The device guid.</param>
        /// <returns>The IDeviceObject.</returns>
        internal static IDeviceObject GetDeviceObjectFromGuid(Guid guidDeviceObject)
        {
            // Device objects are always looked up in the primary project.
            int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            IMetaObject metaObj = SystemInstances.ObjectMgr.GetObjectToRead(handle, guidDeviceObject);

            // An unknown guid and an object that is not a device object both raise
            // ArgumentException.
            if (null == metaObj)
                throw new ArgumentException(Resources.NotAValidObjectId, nameof(guidDeviceObject));

            if (!(metaObj.Object is IDeviceObject objMngrDeviceObject))
                throw new ArgumentException(string.Format("DeviceId must be a valid id for an IDeviceObject (instead of a {0})!", metaObj.Object.GetType().FullName));

            return objMngrDeviceObject;
        }
        #endregion

        #region IOnlineDevice16 Members


        public IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout)
        {
            // The timeout is handled by the wrapped device.
            return _onlDevToWrap.ExecuteServiceSyncronously(serviceWriter, timeout);
        }

        #endregion

        #region IOnlineDevice17 Members

        public DeviceOperatingMode OperatingMode => _onlDevToWrap.OperatingMode;

        public Version RuntimeSystemVersion => _onlDevToWrap.RuntimeSystemVersion;

        public bool SendFileDownloadNotificationService(string stApplicationName,
            FileDownloadNotificationMode mode)
        {
            return _onlDevToWrap.SendFileDownloadNotificationService(stApplicationName, mode);
        }

        public void SwitchOperatingMode(DeviceOperatingMode mode)
        {
            _onlDevToWrap.SwitchOperatingMode(mode);
        }

        public void Wink()
        {
            // The address is passed as ICTDeviceAddress. If the stored address is of another type,
            // or no address is set yet, the helper receives null.
            CoreHelper.CreateInstanceSafe<INetworkHelper>(ObjectGuids.Mcs.NetworkHelper).Wink(_deviceAddress as FenveZa.ElreVia.Comms.ICTDeviceAddress);
        }
        #endregion

        #region IOnlineDeviceWrapper Members


        public Guid DeviceObjectGuid => _guidDeviceObject;



        /// <summary>
        /// Force a disconnect
        /// </summary>
        public void ForceDisconnect()
		{
			// A forced disconnect goes through the same owner bookkeeping, using this instance as
			// the owner.
			SharedDisconnect(this, true);
		}
        #endregion

        #region IOnlineDevice18
        // Gets target ID back from the controller and checks it against the information from the Device Object or
        // from the information registered against the DeviceObjectGuid.
        public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
        {
            IDeviceIdentification idDeviceIdentification;
            DeviceId? deviceIdFromProject = null;
            int imageTypeFromProject = -1;

            // An identification set through SetDeviceIdentification takes precedence over the
            // device object in the project.
            if (_explicitDeviceId != null)
            {
                idDeviceIdentification = _explicitDeviceId;
            }
            else if (DeviceObjectGuid != Guid.Empty)
            {
                IDeviceObject deviceObject = GetDeviceObjectFromGuid(DeviceObjectGuid);
                try
                {
                    idDeviceIdentification = deviceObject.DeviceIdentification;
                    deviceIdFromProject = DeviceId.Parse(idDeviceIdentification.Id);
                    try
                    {                        
                        imageTypeFromProject = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().UserProgramImageID(deviceObject);
                    }
                    catch
                    {
                        throw new InvalidOperationException("User Program Image Info not found in Custom Node of DDF");
                    }
                }
                catch 
                { 
                    throw new OnlineManagerException("Couldn't get device ID for device in project");
                }
            }
            else
            {
                throw new OnlineManagerException("No device ID exists to check against target");
            }

            // The device name, vendor and node name come back from the controller here. A failed
            // read throws before any comparison is made.
            if (!DupOnlineServices.GetOnlineService(this).GetTargetIdent(
                out uint typeFromDevice,
                out IDeviceId deviceIdFromDevice,
                out IDeviceVersion deviceData,
                out stDeviceName,
                out stVendorName,
                out stNodeName))
            {
                throw new OnlineManagerException(Resources.CheckTargetIdent_ConnectionNotFound);
            }

            // A project image type of RELATIVE counts as EXEC in the firmware comparison below, so
            // the device must report an image id of at least EXEC.
            if (imageTypeFromProject == (int)CTProgramImageType.RELATIVE)
                imageTypeFromProject = (int)CTProgramImageType.EXEC;

            // The device is rejected if its target id differs from the project's or its user
            // program image id is lower than the one the project needs. With an explicit
            // identification, deviceIdFromProject stays null, so the block below never throws and
            // the explicit identification is returned.
            if ((deviceIdFromProject != null && deviceIdFromProject.TargetId != deviceIdFromDevice.TargetId) ||
                deviceData.UserProgramImageId < imageTypeFromProject)                        
            {
                if (deviceIdFromProject != null)
                {
                    DeviceIdAndType projectDevice = new DeviceIdAndType(deviceIdFromProject.ToString(), idDeviceIdentification.Type, CTProgramImageType.RELATIVE);
                    DeviceIdAndType targetDevice = new DeviceIdAndType(deviceIdFromDevice.ToString(), (int)typeFromDevice, CTProgramImageType.RELATIVE);
                    // Devices that DeviceHelper judges compatible are accepted even when the
                    // target ids differ or the image id is lower.
                    if (DeviceHelper.IsCompatibleDevices(projectDevice, targetDevice))
                        return idDeviceIdentification;

                    string reason = string.Empty;
                    // When both checks fail, the device type mismatch is the reason reported, not
                    // the old firmware.
                    if (deviceIdFromProject.TargetId != deviceIdFromDevice.TargetId)
                        reason = Resources.CheckTargetIdent_DeviceTypeMisMatch;
                    else
                        if (deviceData.UserProgramImageId < imageTypeFromProject)
                            reason = Resources.CheckTargetIdent_OldFirmware;

                    throw new TargetMismatchException2(
                        reason, null!,
                        null!,
                        stDeviceName,
                        stVendorName,
                        default(TargetMismatchException.MismatchReason));
                }
            }

            return idDeviceIdentification;
        }

        #endregion
    }
}

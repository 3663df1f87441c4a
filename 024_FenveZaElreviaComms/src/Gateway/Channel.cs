using System;
using System.IO;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.CustomMenus;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms.Properties;
using FenveZa.ElreVia.Comms.Exceptions;
using FenveZa.MachineControlStudio.Common;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using FenveZa.MachineControlStudio.Common.Helpers;
using Guids = FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.ElreVia.Comms.Gateway
{
	/// <summary>
	/// Implements Elrevia channel functionality to communicate with CT devices.
	/// </summary>
	internal class Channel : IChannel
	{
		#region Member Declarations

		/// <summary>
		/// Message to be displayed when an available device has a duplicate device address.
		/// </summary>
		const string DuplicateDevsMsg = "Multiple devices with duplicate address found. This will result in the same application being downloaded to first found multiple times.";

		/// <summary>
		/// Comms address object of this channel instance.
		/// </summary>
		private CommsAddress _commsAddress;

		/// <summary>
		/// Protocol of this channel instance.
		/// </summary>
		private Protocol _protocol;

		/// <summary>
		/// Parent communication connection object.
		/// </summary>
		private GatewayConnection _connection;

		/// <summary>
		/// Dictionary of async results for each comms user created on this channel instance.
		/// </summary>
		private Dictionary<ASynchronousCommsUser, IAsyncResult> _sendRequestAsyncResults = new Dictionary<ASynchronousCommsUser, IAsyncResult>();

		/// <summary>
		/// Value defining whether an application has been downloaded.
		/// </summary>
		private bool _appDownloaded;

		/// <summary>
		/// Open communication byte order indicator.
		/// </summary>
		private TargetByteOrder _byteOrder = TargetByteOrder.BigEndian;

		/// <summary>
		/// Value defining whether send requests should be suspended.
		/// </summary>
		private bool _suspendSendRequests;

		/// <summary>
		/// Gets the Elrevia online manager.
		/// </summary>
		private static IOnlineManager2 OnlineManager
		{
			get
			{
				return SystemInstances.OnlineMgr as IOnlineManager2;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Channel"/> class.
		/// </summary>
		/// <param name="connection">A connection to the Gateway.</param>
		/// <param name="address">A ELREVIA device address.</param>
		internal Channel(GatewayConnection connection, IDeviceAddress address)
		{
			_connection = connection;
			Address = address;

			DeviceAddress devAddress = Address as DeviceAddress;
			if (devAddress == null)
			{
				// Only DeviceAddress instances can yield a comms address and protocol, so any
				// other address type is rejected at construction.
				throw new ApplicationException("None CT IDeviceAddress passed into channel");
			}

			_commsAddress = devAddress.CreateCommsAddress();
			_protocol = devAddress.CreateCommsProtocol();

			// Runs after the address and protocol are set, because device lookup matches on both.
			// If no device is found, the big-endian default stays.
			SetByteOrder();
		}


		#endregion

		#region IChannel Members

		/// <summary>
		/// Gets the Elrevia device address passed to this channels constructor.
		/// </summary>
		public IDeviceAddress Address
		{
			get;
			private set;
		}

		/// <summary>
		/// Begins an asynchronous connect operation. No real connecting happens in this case.
		/// </summary>
		/// <param name="asyncCallback">A AsyncCallback that should be called when the asynchronous operation was finished.</param>
		/// <param name="state">A user-defined state object passed to the asyncCallback.</param>
		/// <returns>An IAsyncResult instance representing the status of the asynchronous operation.</returns>
		public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
		{
			// Throws rather than returning a failed result, so a dead gateway or an unresponsive
			// device aborts the connect at once.
			lock (this)
			{
				if (!_connection.IsConnected)
				{
					throw new GWNotConnectedException("No connection to gateway");
				}

				if (!IsDeviceResponding())
				{
					throw new DeviceConnectFailedException(Resources.Channel_InitialConnectionTestFailed);
				}

				// Reset so a download seen on an earlier connection does not affect timeout
				// handling on this one.
				_appDownloaded = false;
				_suspendSendRequests = false;

				if (OnlineManager != null)
				{
					// Subscribed on every connect and removed on disconnect. A second connect
					// without a disconnect would add the handler twice.
					OnlineManager.AfterApplicationDownload += OnAfterApplicationDownload;
				}

				return new CompletedSynchronouslyAsyncResult(state);
			}
		}

		/// <summary>
		/// Ends a pending asynchronous connect operation. Used for API-completeness - nothing happens here.
		/// </summary>
		/// <param name="result">An IAsyncResult that represents an asynchronous operation.</param>
		public void EndConnect(IAsyncResult result)
		{
		}

		/// <summary>
		/// Gets wether the channel is connected to something.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				lock (this)
				{
					return _connection.IsConnected;
				}
			}
		}

		/// <summary>
		/// Begins an asynchronous disconnect operation.
		/// </summary>
		/// <param name="asyncCallback">A AsyncCallback that should be called when the asynchronous operation was finished.</param>
		/// <param name="state">A user-defined state object passed to the asyncCallback.</param>
		/// <returns>An IAsyncResult instance representing the status of the asynchronous operation.</returns>
		public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
		{
			lock (_sendRequestAsyncResults)
			{
				// Pending results are dropped without invoking their callbacks. Late responses for
				// those users then fail the ContainsKey check and are ignored.
				_sendRequestAsyncResults.Clear();

				if (OnlineManager != null)
				{
					OnlineManager.AfterApplicationDownload -= OnAfterApplicationDownload;
					_appDownloaded = false;
				}

				return new CompletedSynchronouslyAsyncResult(state);
			}
		}

		/// <summary>
		/// Ends a pending asynchronous disconnect operation. Used for API-completeness - nothing happens here.
		/// </summary>
		/// <param name="result">An IAsyncResult that represents an asynchronous operation.</param>
		public void EndDisconnect(IAsyncResult result)
		{
		}

		/// <summary>
		/// Gets the maximum size of a send request.
		/// </summary>
		public int CommunicationBufferSize
		{
			get
			{
				lock (this)
				{
					// Also the initial capacity of each request stream.
					return 4000;
				}
			}
		}

		/// <summary>
		/// Gets the target byte order.
		/// </summary>
		public TargetByteOrder ByteOrder
		{
			get
			{
				lock (this)
				{
					return _byteOrder;
				}
			}
		}

		/// <summary>
		/// Creates a stream that the Elrevia channel will use to start a send request.
		/// </summary>
		/// <returns>A stream to fill with send request data.</returns>
		public Stream CreateRequestStream()
		{
			lock (this)
			{
				if (!IsConnected)
				{
					throw new OnlineManagerException("Channel not connected");
				}

				return new MemoryStream(CommunicationBufferSize);
			}
		}

		/// <summary>
		/// Begins an asynchronous send operation.
		/// </summary>
		/// <param name="asyncCallback">A AsyncCallback that should be called when the asynchronous operation was finished.</param>
		/// <param name="state">A user-defined state object passed to the asyncCallback.</param>
		/// <param name="request">The send request to process.</param>
		/// <returns>An IAsyncResult instance representing the status of the asynchronous operation. <c>null</c> if operation failed.</returns>
		public IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, Stream request)
		{
			// Read outside the lock. Once EndSendRequest sets this flag after an error, every
			// later send returns null until the next connect clears it.
			if (_suspendSendRequests)
			{
				return null;
			}

			lock (_sendRequestAsyncResults)
			{
				if (!IsConnected)
				{
					throw new OnlineManagerException("Channel not connected");
				}

				try
				{
					MemoryStream requestStream = request as MemoryStream;
					if (!(request is MemoryStream))
					{
						// The bytes are read back from a MemoryStream, so only streams from
						// CreateRequestStream are accepted.
						throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
					}

					// Rewound before reading because the caller leaves the position at the end of
					// the written data.
					requestStream.Flush();
					requestStream.Position = 0;

					TunnelFrameRequest frameRequest = new TunnelFrameRequest
					{
						CheckOutput = true,
						OverridingTimeout = ExternalTimeoutValues.MciConnectionTimeout
					};

					byte[] bytes = new byte[requestStream.Length];
					requestStream.Read(bytes, 0, bytes.Length);
					frameRequest.Bytes = bytes;

					// A fresh comms user is created per request and disposed in CleanUser once its
					// response arrives.
					ASynchronousCommsUser newUser = CreateUser();

					// Send off request
					T_STATUS communicationResult = newUser.TunnelFrame(_commsAddress, frameRequest);

					// Create asynchronous response structure
					TunnelFrameAsyncResult asyncResult = new TunnelFrameAsyncResult(asyncCallback, state, frameRequest);
					if (communicationResult != T_STATUS.OK)
					{
						asyncResult.Status = T_RESPONSE_STATUS.OPERATION_FAILED;
						asyncResult.CompletedSynchronously = true;
						asyncResult.IsCompleted = true;

						// This exception is caught by the general handler below, so a tunnel
						// failure reaches the caller as a null result. Only
						// DeviceConnectFailedException, such as a failed Go in CreateUser,
						// propagates.
						throw new OnlineManagerException("Tunnel frame error");
					}

					// Record pending communications as a result of sending this user a request
					_sendRequestAsyncResults.Add(newUser, asyncResult);

					return asyncResult;
				}
				catch (DeviceConnectFailedException)
				{
					// Notify the caller, do not swallow
					throw;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Ends a pending asynchronous send operation.
		/// </summary>
		/// <param name="result">An IAsyncResult that represents an asynchronous operation.</param>
		/// <returns>A stream representing the response from the device.</returns>
		public Stream EndSendRequest(IAsyncResult result)
		{
			TunnelFrameAsyncResult comResult = result as TunnelFrameAsyncResult;
			if (comResult == null)
			{
				throw new ArgumentException("Invalid IAsyncResult");
			}

			// Any non-OK status disconnects the device's applications and throws. A timeout gets
			// its own message and log text.
			if (comResult.Status != T_RESPONSE_STATUS.OK)
			{
				string exceptionMessage = string.Format("{0} - ({1})", Resources.ConnectionError_Unknown, comResult.Status);
				if (comResult.Status == T_RESPONSE_STATUS.TIMEOUT)
				{
					exceptionMessage = Resources.ConnectionError_Timeout;
					NetworkHelper.LogMessage("Communication to the device has timed out.", Severity.Warning, true);
				}
				else
				{
					NetworkHelper.LogMessage(comResult.Status.ToString(), Severity.Warning, true);
				}

				// Prevent further send requests from being registered, which is essential for commands which contain multiple asynchronous
				// calls (such as force disconnect).  Suspending send requests ensures that the command will wait (synchronously) until all
				// of the asynchronous responses being dealt with have been resolved.
				_suspendSendRequests = true;

				APEnvironment.OperationManager.CommsError(true);
				DisconnectActiveApplication();

				// Any common error scenario should be indicated by the DeviceNotConnectedException, most of these methods are not
				// setup to anticipate an exception and are unlikely to handle it.
				throw new DeviceNotConnectedException(exceptionMessage);
			}

			// Extract data from comms scenario into a memory stream
			MemoryStream responseStream = new MemoryStream(comResult.Response.Length);

			// Will use WriteByte because Write takes a byte[]
			for (int idx = 0; idx < comResult.Response.Length; idx++)
			{
				// Response holds ints, and each one is truncated to a byte.
				responseStream.WriteByte((byte)comResult.Response[idx]);
			}

			// Seek to beginning of stream for consumption by Elrevia driver
			responseStream.Seek(0, SeekOrigin.Begin);

			return responseStream;
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Method for handling asynchronous comms user callback data.
		/// </summary>
		/// <param name="user">The asynchronous comms user that triggered the call.</param>
		/// <param name="responseData">The response data from the comms response.</param>
		/// <param name="status">The status of the comms call.</param>
		private void OnCommsUserResponse(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS status)
		{
			TunnelFrameResponse response = responseData as TunnelFrameResponse;

			// After a download, a timeout with no data while the device still answers and has
			// custom menus is ignored. The pending result is not completed, so the caller keeps
			// waiting rather than seeing a disconnect.
			bool doRefresh = true;
			//if communication timed out but the device still responds
			if (status == T_RESPONSE_STATUS.TIMEOUT && responseData == null && _appDownloaded && IsDeviceResponding() && HasCustomMenus())
			{
				doRefresh = false;
			}

			lock (_sendRequestAsyncResults)
			{
				if (_sendRequestAsyncResults.ContainsKey(user))
				{
					bool cleanActive = true;

					if (doRefresh)
					{
						TunnelFrameAsyncResult asyncResult = null;
						try
						{
							// The cast assumes every stored result is a TunnelFrameAsyncResult,
							// which BeginSendRequest guarantees.
							asyncResult = (TunnelFrameAsyncResult)_sendRequestAsyncResults[user];
						}
						catch (KeyNotFoundException)
						{
							cleanActive = false;
						}


						if (asyncResult != null)
						{
							if (status == T_RESPONSE_STATUS.OK && response != null)
							{
								// The response is copied only for OK with data. Otherwise
								// EndSendRequest throws before reading Response.
								asyncResult.Response = new int[response.Bytes.Length];
								Array.Copy(response.Bytes, asyncResult.Response, response.Bytes.Length);
							}

							asyncResult.Status = status;
							asyncResult.IsCompleted = true;
							// The callback runs while the dictionary lock is held. A callback that
							// starts a new send on another thread would block until this returns.
							asyncResult.AsyncCallback.Invoke(asyncResult);
						}
					}

					if (cleanActive)
					{
						_sendRequestAsyncResults.Remove(user);
					}

					// The user is disposed even when the result was not completed, so each user
					// answers only once.
					CleanUser(user);
				}
			}
		}

		/// <summary>
		/// True when the downloaded application talks over this channel's address. The out value is
		/// then the application to log out and back in.
		/// </summary>
		private bool ShouldRefreshCommsForMonitoring(Guid downloadedapp, out ICTApplication applicationtorefresh)
		{
			applicationtorefresh = GetApplication(downloadedapp);

			CommsAddress downloadAddress = GetApplicationCommsAddress(downloadedapp);
			if (downloadAddress != null)
			{
				//ELREVIA supports multiple applications on one device. It will only call login/logout on the returned application
				//root or application instance. Therefore, we compare the primary CommsAddress and all Applications on the device
				//to verify that they aren't equal before allowing it to kill our connection
				if (downloadAddress.WholeAddressAsString == _commsAddress.WholeAddressAsString)
				{
					return true;
				}

				// Same primary address but a different whole address: look for a sibling
				// application on the same device whose address matches this channel.
				if (downloadAddress.PrimaryAddressAsString == _commsAddress.PrimaryAddressAsString)
				{
					IDeviceObject device = ProjectHelper.FindObjectAbove<IDeviceObject>(downloadedapp);
					//We should always get to the Device, but if this is an application object, then we can FindObjectAbove to find the device
					if (device.MetaObject.ParentObjectGuid != Guid.Empty)
					{
						device = ProjectHelper.FindObjectAbove<IDeviceObject>(device.MetaObject);
					}
					foreach (ICTApplication mcsapp in ProjectHelper.FindAllObjectsBelow<ICTApplication>(device).Where(a => a.ApplicationType == CTProgramImageType.ApplicationObject))
					{
						CommsAddress appAddress = GetApplicationCommsAddress(mcsapp.ApplicationGuid);
						if (appAddress != null && appAddress.WholeAddressAsString == _commsAddress.WholeAddressAsString)
						{
							applicationtorefresh = mcsapp;
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Forces every application under this channel's device offline after a comms error.
		/// Failures per application are ignored so the rest are still processed.
		/// </summary>
		private void DisconnectActiveApplication()
		{
			IDeviceObject deviceObject;
			string error;


			if ((deviceObject = GetDeviceFromChannelAddress(out error)) != null)
			{
				foreach (IApplicationObject app in ProjectHelper.FindAllObjectsBelow<IApplicationObject>(deviceObject))
				{
					IOnlineApplication23 activeApp = OnlineManager.GetApplication(app.ApplicationGuid) as IOnlineApplication23;
					try
					{
						if (activeApp != null)
						{
							(activeApp.OnlineDevice as IOnlineDevice23)?.ForceDisconnect();
							if (activeApp.IsLoggedIn)
							{
								activeApp.Logout();
							}
						}

					}
					catch (Exception) { }
				}
			}
		}

		private CommsAddress GetApplicationCommsAddress(Guid application)
		{
			if (SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, application))
			{
				// Null when no device is above the object or its address is not an
				// ICTDeviceAddress.
				return (ProjectHelper.FindObjectAbove<IDeviceObject>(application)?.CommunicationSettings?.Address as ICTDeviceAddress)?.CreateCommsAddress();
			}

			return null;
		}

		private ICTApplication GetApplication(Guid application)
		{
			if (SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, application))
			{
				return SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, application).Object as ICTApplication;
			}

			return null;
		}

		/// <summary>
		/// Whenever an application download occurs, check if we should refresh our sockets.
		/// This allows MCS to limit the number of open ports on a device to a maximum of 3:
		/// 1) Application, 2) Monitoring Window, 3) Command Window.
		/// ELREVIA automatically opens sockets for Source Download and Force Logout as necessary,
		/// so their sockets are not duplicated.
		/// </summary>
		private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			// Set before the refresh check, so timeout suppression applies even when this
			// channel's application was not the one downloaded.
			_appDownloaded = true;

			ICTApplication downloadedApp = null;
			if (ShouldRefreshCommsForMonitoring(e.GuidObject, out downloadedApp))
			{
				bool deviceResponded;
				// Assumes the application is already known to the online manager; a null here
				// throws from the download event.
				IOnlineApplication23 existingApp = OnlineManager.GetApplication(downloadedApp.ApplicationGuid) as IOnlineApplication23;
				existingApp.Logout();
				//start connection until device responds again.

				DateTime maxConnectTime = DateTime.Now.AddMilliseconds(ExternalTimeoutValues.MciPostDownloadTimeout);
				// Busy polls with no delay until the device answers or MciPostDownloadTimeout
				// elapses. Login is attempted only if it answered.
				do
				{
					deviceResponded = IsDeviceResponding();
					if (!deviceResponded && DateTime.Now > maxConnectTime)
					{
						break;
					}
				} while (deviceResponded == false);

				if (deviceResponded)
				{
					existingApp.Login(false);
				}
			}
		}

		/// <summary>
		/// Determines if physical device is responding.
		/// </summary>
		private bool IsDeviceResponding()
		{
			// A short-lived polling user with its own identify exchange, disposed on exit. It does
			// not use the channel's asynchronous users.
			using (PollingCommsUser pollingCommsUser = CommsHelper.NewPollingCommsUser(_protocol, 0, 0))
			{
				if (pollingCommsUser == null)
				{
					// A failure to create the user or send the request throws. Only a non-OK reply
					// returns false.
					throw new DeviceConnectFailedException(Resources.Channel_InitialConnectionTestFailed);
				}

				ECMPIdentifyRequest identifyRequest = new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.DEVICE_ID);
				if (pollingCommsUser.Identify(_commsAddress, identifyRequest) != T_STATUS.OK)
				{
					throw new DeviceConnectFailedException(Resources.Channel_InitialConnectionTestFailed);
				}

				object data;

				T_RESPONSE_STATUS pollResponse = CommsHelper.WaitForResponse(pollingCommsUser, out data);
				if (pollResponse != T_RESPONSE_STATUS.OK)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Creates a new comms user and configures it for use.
		/// </summary>
		/// <returns>A PollingCommsUser.</returns>
		private ASynchronousCommsUser CreateUser()
		{
			ASynchronousCommsUser user = new ASynchronousCommsUser();

			user.Response += OnCommsUserResponse;

			// A user whose Go fails is neither disposed nor unsubscribed before the throw.
			if (user.Go(_protocol) != T_STATUS.OK)
			{
				throw new DeviceConnectFailedException(Resources.Channel_GoFailed);
			}

			return user;
		}

		/// <summary>
		/// Cleans a comms user that was passed in.
		/// </summary>
		/// <param name="user">The PollingCommsUser that was created to operate on one port.</param>
		private void CleanUser(ASynchronousCommsUser user)
		{
			if (user != null)
			{
				user.Response -= OnCommsUserResponse;
				user.Stop();
				user.Dispose();
			}
		}

		private void SetByteOrder()
		{
			IDeviceIdentification identification = null; ;

			CTProgramImageType targetVendor = default(CTProgramImageType);
			IDeviceDescription descInfo = null;


			// If an upload is in process, the target device uses a different type ID because of
			// the image file. Therefore the byte order is incorrect until the device is loaded.
			// The 'SourceUploadDeviceId' global allows passing a modified device ID
			// to the communications stack, which is set here and cleared once the upload is done.
			IDeviceIdentification deviceIdentification;
			// During a source upload, the stored upload device ID takes precedence over the
			// project device.
			if (APEnvironment.OperationManager.ExecutingCommands.Contains(Guids.CommandGuids.Elrevia.SourceUploadCommand))
			{
				if ((deviceIdentification = APEnvironment.OperationManager.SourceUploadDeviceId) != null)
				{
					identification = deviceIdentification;
				}
			}

			CTDeviceIdentification devId;
			if(identification == null)
			{
				IDeviceObject device = GetDeviceFromChannelAddress(out var error);
				if (device == null)
				{
					return;
				}

				identification = device.DeviceIdentification;
			}

			if (identification != null)
			{
				devId = DeviceHelper.GetCTDeviceIdentification(identification, out targetVendor, out descInfo, true);
				// Unknown byte order is ignored, so the current value (default big-endian) is
				// kept.
				if (devId != null && devId.ByteOrder != TargetByteOrder.Unknown)
				{
					_byteOrder = devId.ByteOrder;
				}
			}
		}

		/// <summary>
		/// Gets the IDeviceObject that contains the CommsAddress for this channel instance.
		/// </summary>
		/// <returns>Device object that contains the CommsAddress.</returns>
		private IDeviceObject GetDeviceFromChannelAddress(out string error)
		{
			// targetGuid picks among devices that share this address. Its source depends on which
			// command is running, because the UI selection may not be updated yet.
			Guid targetGuid = Guid.Empty;
			bool fromBatch = false;
			List<IDeviceObject> multipleDevices = new List<IDeviceObject>();

			if (APEnvironment.OperationManager.ExecutingCommands.Contains(Guids.CommandGuids.Elrevia.LoginActiveApplicationCommand))
			{
				// Set the GUID to the active application's associated device GUID.  This is used for the force logout commands
				// where the HandleActiveApplicationChangedEvent has not yet fired to update the IProject.ActiveApplication. 
				targetGuid = ProjectHelper.FindObjectAbove<IDeviceObject>(APEnvironment.PrimaryProject.ActiveApplication)?.MetaObject.ObjectGuid ?? Guid.Empty;
			}
			else if (APEnvironment.OperationManager.ExecutingCommands.Contains(Guids.CommandGuids.Elrevia.LoginSelectedApplicationCommand))
			{
				// In the case where a "Login Selected Application" command is initiated we will pick up the GUID
				// from the batch command because the GUI has not been updated yet for GetSelectedNodeObject.
				string[] commandArgs = APEnvironment.OperationManager.ExecutingBatchCommands[Guids.CommandGuids.Elrevia.LoginSelectedApplicationCommand];
				targetGuid = GetDeviceFromBatchArgs(commandArgs, true);
			}
			else if (APEnvironment.OperationManager.ExecutingCommands.Contains(Guids.CommandGuids.Elrevia.ConnectToDeviceCommand))
			{
				// In the case where a "Connect to Device" command is initiated we will pick up the GUID
				// from the batch command because the GUI has not been updated yet for GetSelectedNodeObject.
				string[] commandArgs = APEnvironment.OperationManager.ExecutingBatchCommands[Guids.CommandGuids.Elrevia.ConnectToDeviceCommand];
				targetGuid = GetDeviceFromBatchArgs(commandArgs);
			}
			else if (APEnvironment.OperationManager.ExecutingCommands.Contains(Guids.CommandGuids.Elrevia.MultipleDownloadCommand))
			{
				//if a multiple download command is active, we can attempt to download to all devices with that account
				fromBatch = true;
			}
			else if (!APEnvironment.OperationManager.ExecutingCommands.Any())
			{
				IEnumerable<Guid> selectedObjects = UserInterfaceHelper.GetSelectedNodeObjects<IApplicationObject>();
				if (selectedObjects.Count() == 1)
				{
					targetGuid = ProjectHelper.FindObjectAbove<IDeviceObject>(selectedObjects.First())?.MetaObject.ObjectGuid ?? Guid.Empty;
				}
			}

			error = String.Empty;
			IDeviceObject returnObj = null;
			bool duplicateFound = false;
			if (_commsAddress != null && _protocol != null)
			{
				IEnumerable<IDeviceObject> devs = ProjectHelper.FindAllObjects<IDeviceObject>()?.Where(d => d.AllowsDirectCommunication);
				if (devs != null)
				{
					// The first address and protocol match is kept unless a later match is the
					// target device. A match on targetGuid stops the search early.
					if (devs.Count() > 0)
					{
						foreach (IDeviceObject dev in devs)
						{
							//If your device has 100 instances of the same model/firmware, it will return 100 active "candidate" device objects
							//This means that any device object without a CTDeviceAdress will be ignored, but there can be many with the same name and addresses
							DeviceAddress devAddress = dev.CommunicationSettings?.Address as DeviceAddress;
							if (devAddress != null && devAddress.Protocol == _protocol.Value && _commsAddress.Equals(devAddress.CreateCommsAddress()))
							{
								if (returnObj == null)
								{
									// In a multiple download, every match is collected instead of
									// stopping at the first.
									if (fromBatch)
									{
										multipleDevices.Add(dev);
										continue;
									}

									returnObj = dev;
									if (targetGuid != Guid.Empty && returnObj.MetaObject.ObjectGuid == targetGuid)
									{
										break;
									}
								}
								else if (!fromBatch)
								{
									if (targetGuid != Guid.Empty && dev.MetaObject.ObjectGuid == targetGuid)
									{
										returnObj = dev;
										break;
									}

									//If there are multiple devices with the same address and the GUID doesn't match any, we don't know which app the login is being triggered on. Return GUID.empty error
									duplicateFound = true;
								}
							}
						}
					}
				}
			}

			if (duplicateFound && returnObj.MetaObject.ObjectGuid != targetGuid)
			{
				error = "Duplicate device addresses";
				return null;
			}

			if (fromBatch)
			{
				if (multipleDevices.Count() > 1)
				{
					//if we found multiple devices, only give an error if the devices themselves don't have identical names
					if (multipleDevices.Any(d => multipleDevices.Any(d2 => d.DeviceIdentification.Id != d2.DeviceIdentification.Id)))
					{
						throw new DuplicateAddressException(true);
					}

					var category = CoreHelper.CreateMessageCategoryInstanceSafe(Guids.MessageCategoryGuids.Mcs.GatewayMessageCategory);
					IMessage[] msgs = APEnvironment.MessageStorage.GetMessages(category);

					// The old warning is removed before logging again so repeated downloads do not
					// pile up copies.
					if (msgs != null && msgs.Any(m => m.Text.Contains(DuplicateDevsMsg)))
					{
						APEnvironment.MessageStorage.RemoveMessages(category, m => m.Text.Contains(DuplicateDevsMsg));
					}

					NetworkHelper.LogMessage(DuplicateDevsMsg, Severity.Warning, true);
				}

				// With one or more matches, the first collected device is used. This is why the
				// warning says the same device receives the application repeatedly.
				return multipleDevices.FirstOrDefault();
			}

			return returnObj;
		}

		private bool HasCustomMenus()
		{
			IDeviceObject device = GetDeviceFromChannelAddress(out var error);
			if (device == null)
			{
				return false;
			}

			return ProjectHelper.FindObjectBelow<ICustomMenuCollections>(device) != null;
		}

		/// <summary>
		/// Gets a device GUID from an execution command using the batch argument.  The batch application command only applies in the "login selected application" scenario. 
		/// </summary>
		/// <param name="batchArgs">Batch commands.</param>
		/// <param name="isAppGuid">Gets if the GUID is an IApplicationObject or IDeviceObject GUID.</param>
		/// <returns>The device GUID instance.</returns>
		private Guid GetDeviceFromBatchArgs(string[] batchArgs, bool isAppGuid = false)
		{
			Guid contextGuid;

			// Only the first argument is read. A missing or non-GUID argument gives Guid.Empty,
			// which disables GUID matching.
			if (batchArgs.Length > 0 && Guid.TryParse(batchArgs[0], out contextGuid))
			{
				if (isAppGuid)
				{
					return ProjectHelper.FindObjectAbove<IDeviceObject>(contextGuid)?.MetaObject.ObjectGuid ?? Guid.Empty;
				}

				// For a device GUID, it is returned only if it names a device in the project.
				if (ProjectHelper.FindObject<IDeviceObject>(contextGuid) != null)
				{
					return contextGuid;
				}
			}

			return Guid.Empty;
		}

		#endregion
	}
}

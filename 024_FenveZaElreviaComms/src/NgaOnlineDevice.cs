/*
 * Wraps a platform online device and forwards nearly every member to it, while adding behaviour
 * around a few operations. Initialize must run first: it stores the wrapped device and the device
 * object's guid, and hooks the wrapped device's events so they are re-raised with the wrapper as
 * sender. SharedConnect first ensures a gateway exists, then handles a runtime-version mismatch
 * and identifies the real target when connecting fails. ExecuteService spots the
 * create-application command and lets subscribers cancel it. CreateFileDownload deletes an
 * existing archive file on the device before downloading one.
 */
namespace FenveZa.ElreVia.Comms
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Linq;

	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Device;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core.Online;
	using _3S.ElreVia.Core.TargetSettings;
	using _3S.ElreVia.DeviceObject;

	using FenveZa.Elrevia.Comms;
	using FenveZa.ElreVia.Comms.Firmware;

	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Guids;
	using FenveZa.MachineControlStudio.Common.Helpers;

	using FenveZa.ElreVia.Comms.Online_Services;

	using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

	// https://help.elrevia.com/api-content/2/elrevia-core/en/#onlinedeviceobject

	/// <summary>
	/// Project class to return customised IOnlineDevice model for all devices
	/// </summary>
	[TypeGuid("{FA8C3627-CF8A-4E96-B0EF-0C4801443CF2}")]
	public class NgaOnlineDevice : IOnlineDeviceWrapper, IOnlineDevice23, ICTOnlineDevice
	{
		/// <summary>
		/// Login and logout events are raised from the wrapped device's own events by the handlers
		/// hooked in Initialize, so subscribers get this wrapper as sender.
		/// </summary>
		public event AfterDeviceLoginEventHandler AfterDeviceLogin;
		public event AfterDeviceLogoutEventHandler AfterDeviceLogout;
		public event BeforeDeviceLoginEventHandler BeforeDeviceLogin;
		public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

		/// <summary>
		/// Raised only by ExecuteService, just before the create-application command is sent; a
		/// handler cancels the command by setting the args' Exception.
		/// </summary>
		public event CancellableOnlineEventHandler BeforeCreateAppOnDevice;

		public event EventHandler<DuringDeviceLoginEventArgs> DuringDeviceLogin;

		public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;

		/// <summary>
		/// Set by Initialize; every forwarding member dereferences it, so none of them may be
		/// called before Initialize.
		/// </summary>
		private IOnlineDevice23 _baseDevice;
		/// <summary>
		/// Guid of the project device object this online device belongs to; also used as the id in
		/// the cancel args of BeforeCreateAppOnDevice.
		/// </summary>
		private Guid _guidDeviceObject;

		/// <summary>
		/// Not cached: each read looks the object up again in the primary project, and throws
		/// ArgumentException rather than returning null when the guid is unknown or not a device
		/// object.
		/// </summary>
		private IDeviceObject DeviceObject
		{
			get
			{
				return this.GetDeviceObjectFromGuid(this._guidDeviceObject);
			}
		}

		#region Properties (AreStatusAndMonitoringUpdatesSuspended, CommunicationBufferSize, DeviceObjectGuid, IsConnected, LoggedOnPassword, LoggedOnUsername, MonitoringIntervalTicks, OperatingMode, PreparedVarRefs, RuntimeSystemVersion, SessionId)

		/// <summary>
		/// Both getter and setter pass straight through, so suspension state lives only on the
		/// wrapped device.
		/// </summary>
		public bool AreStatusAndMonitoringUpdatesSuspended
		{
			get { return this._baseDevice.AreStatusAndMonitoringUpdatesSuspended; }
			set { this._baseDevice.AreStatusAndMonitoringUpdatesSuspended = value; }
		}
		public int CommunicationBufferSize { get { return this._baseDevice.CommunicationBufferSize; } }
		public Guid DeviceObjectGuid { get { return this._baseDevice.DeviceObjectGuid; } }
		public bool IsConnected { get { return this._baseDevice.IsConnected; } }
		/// <summary>
		/// Always returns an empty string and does not forward to the wrapped device, even after
		/// SetLoggedOnUser passes a password on.
		/// </summary>
		public string LoggedOnPassword { get { return string.Empty; } }
		public string LoggedOnUsername { get { return this._baseDevice.LoggedOnUsername; } }
		public long MonitoringIntervalTicks { get { return this._baseDevice.MonitoringIntervalTicks; } }
		public DeviceOperatingMode OperatingMode { get { return this._baseDevice.OperatingMode; } }
		public IOnlineVarRef[] PreparedVarRefs { get { return this._baseDevice.PreparedVarRefs; } }
		public Version RuntimeSystemVersion { get { return this._baseDevice.RuntimeSystemVersion; } }
		/// <summary>
		/// Id of this session
		/// </summary>
		public int SessionId { get { return this._baseDevice.SessionId; } }

		/// <summary>
		/// Gets or sets the initial device user credentials callback.
		/// </summary>
		/// <value>
		/// The initial device user credentials callback.
		/// </value>
		public InitialDeviceUserCredentialsCallback InitialDeviceUserCredentialsCallback
		{
			get { return this._baseDevice.InitialDeviceUserCredentialsCallback; }
			set { this._baseDevice.InitialDeviceUserCredentialsCallback = value; }
		}

		public ITargetDescription TargetDescription { get { return this._baseDevice.TargetDescription; } }

		#endregion

		#region Methods - Private (GetTargetRuntimeVersion)

		/// <summary>
		/// Each of these handlers swaps the sender for this wrapper and passes the same args object
		/// on, so changes made by subscribers reach the wrapped device.
		/// </summary>
		private void OnAfterDeviceLogin(object sender, OnlineEventArgs args)
		{
			this.AfterDeviceLogin?.Invoke(this, args);
		}
		private void OnAfterDeviceLogout(object sender, OnlineEventArgs args)
		{
			this.AfterDeviceLogout?.Invoke(this, args);
		}
		/// <summary>
		/// If a subscriber stores an exception in the args, it is thrown from inside the wrapped
		/// device's event raise, so it surfaces out of the login call.
		/// </summary>
		private void OnBeforeDeviceLogin(object sender, OnlineCancelEventArgs args)
		{
			this.BeforeDeviceLogin?.Invoke(this, args);
			if (args.Exception != null)
			{
				throw args.Exception;
			}
		}
		/// <summary>
		/// Same rule as login: an exception left in the args by a subscriber is rethrown into the
		/// wrapped device's logout path.
		/// </summary>
		private void OnBeforeDeviceLogout(object sender, OnlineCancelEventArgs args)
		{
			this.BeforeDeviceLogout?.Invoke(this, args);
			if (args.Exception != null)
			{
				throw args.Exception;
			}
		}


		/// <summary>
		/// Re-raised with the same args object so any cancel flag a subscriber sets is seen by the
		/// wrapped device.
		/// </summary>
		private void _baseDevice_BeforeWriteVariables(object sender, OnlineCancelEventArgs2 e)
		{
			BeforeWriteVariables?.Invoke(this, e);
		}

		private void _baseDevice_DuringDeviceLogin(object sender, DuringDeviceLoginEventArgs e)
		{
			DuringDeviceLogin?.Invoke(this, e);
		}

		private void CheckGateway()
		{
			// Looks up the gateway whose guid is stored in the device's communication settings;
			// when that gateway exists nothing is changed.
			var gw = SystemInstances.OnlineMgr.GetGateway(this.DeviceObject.CommunicationSettings.Gateway);
			if (gw == null)
			{
				// Fallback: the first registered gateway that uses the project's own gateway
				// driver, if any.
				gw = SystemInstances.OnlineMgr.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver).FirstOrDefault();
				if (gw == null)
				{
					// No matching gateway is registered, so one is created from the driver's
					// default creation parameters.
					var driver = SystemInstances.OnlineMgr.GetGatewayDriver(ObjectGuids.Mcs.GatewayDriver);
					if (driver == null)
					{
						// The message is meant for the user, since this surfaces from
						// SharedConnect when the gateway driver is not installed.
						throw new ArgumentException("There was a problem connecting to the device. Please try setting the IP address (either manually or using a network scan) and then connecting again.");
					}
					gw = SystemInstances.OnlineMgr.AddGateway("Drives & Options Gateway", ObjectGuids.Mcs.GatewayDriver, driver.CreateParams());
				}

				// Only reached when the stored gateway was missing; the device now points at the
				// found or newly added gateway.
				this.DeviceObject.CommunicationSettings.Gateway = gw.GatewayGuid;
			}
		}

		private IDeviceObject GetDeviceObjectFromGuid(Guid guidDeviceObject)
		{
			// Always resolves against the primary project, so a device in another project is not
			// found.
			var lHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
			var obj = SystemInstances.ObjectMgr.GetObjectToRead(lHandle, guidDeviceObject);
			if (obj == null)
			{
				// An unknown guid fails here with an ArgumentException instead of yielding a null
				// device.
				throw new ArgumentException("Not a valid object id", "guidDeviceObject");
			}
			var deviceObject = obj.Object as IDeviceObject;
			if (deviceObject == null)
			{
				// The message names the actual runtime type, to show which kind of object the guid
				// pointed at.
				throw new ArgumentException($"DeviceId must be a valid id for an IDeviceObject (instead of a {obj.Object.GetType().FullName})!");
			}
			return deviceObject;
		}

		/// <summary>
		/// Gets the target runtime version from the settings
		/// </summary>
		/// <returns></returns>
		private Version GetTargetRuntimeVersion()
		{
			// The DeviceObject read here is outside the try, so a failed lookup propagates instead
			// of returning null.
			if (this.DeviceObject != null)
			{
				try
				{
					// The settings manager may be absent; the null-conditional chain then leaves
					// settings null and the method returns null.
					var settingsMgr = APEnvironment.TargetSettingsMgrOrNull as _3S.ElreVia.Core.TargetSettings.ITargetSettingsManager;
					var settings = settingsMgr?.Settings.GetTargetSettingsById(this.DeviceObject.DeviceIdentification);
					var sections = settings != null ? settings.Sections : null;

					// Lookup the section by name
					if (sections != null)
					{
						// Section and setting names must match exactly, since the comparison is
						// ordinal and case-sensitive.
						var section = sections.Cast<ITargetSection>().FirstOrDefault(s => s.Name == "runtime_identification");
						if (section != null)
						{
							var setting = section.Settings.Cast<ITargetSetting>().FirstOrDefault(t => t.Name == "version");
							if (setting != null)
							{
								Version version;
								if (Version.TryParse(setting.DefaultValue?.ToString(), out version))
								{
									return version;
								}
							}
						}
					}
				}
				catch
				{
				}
			}
			// Null means no expected version is known, which SharedConnect takes as a reason to
			// skip the version workaround.
			return null;
		}

		public void AddMonitoringExpression(IMonitoringExpression monexp)
		{
			this._baseDevice.AddMonitoringExpression(monexp);
		}

		public IAsyncResult BeginConnect(AsyncCallback callback, object state)
		{
			return this._baseDevice.BeginConnect(callback, state);
		}

		public IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
		{
			return this._baseDevice.BeginDisconnect(callback, state);
		}

		public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
		{
			return this._baseDevice.BeginExecuteService(service, callback, state);
		}

		public IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID)
		{
			return this._baseDevice.BeginExecuteThreadedService(service, callback, state, nThreadID);
		}

		public IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state)
		{
			return this._baseDevice.BeginSharedConnect(owner, callback, state);
		}

		public IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state)
		{
			return this._baseDevice.BeginSharedDisconnect(owner, callback, state);
		}

		public void Connect()
		{
			this._baseDevice.Connect();
		}

		public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId)
		{
			return this._baseDevice.CreateCustomService(lCommandGroup, nCommand, nProtocolId);
		}

		public IDirectoryFunctionService CreateDirFunctionService()
		{
			return this._baseDevice.CreateDirFunctionService();
		}

		public IFileDownload CreateFileDownload(Stream file, string stTargetFileName)
		{
			// The name check ignores case, so "archive.prj" also triggers removal of the existing
			// file first.
			if (string.Compare(stTargetFileName, "Archive.prj", true) == 0)
			{
				// A separate service connection to the device address is used only for the delete
				// and is disposed before the download is created.
				using (NgaOnlineService onlineService = new NgaOnlineService())
				{
					// If that connection fails, the delete is skipped silently and the download
					// still goes ahead.
					if (onlineService.Connect(this.DeviceObject.CommunicationSettings.Address))
					{
						onlineService.DeleteFile(stTargetFileName);
					}
				}
			}
			// The download itself always goes through the wrapped device, whether or not the
			// delete ran.
			return this._baseDevice.CreateFileDownload(file, stTargetFileName);
		}

		public IFileUpload CreateFileUpload(Stream file, string stRuntimeFileName)
		{
			return this._baseDevice.CreateFileUpload(file, stRuntimeFileName);
		}

		public ILoggerServiceHandler CreateLoggerServiceHandler()
		{
			return this._baseDevice.CreateLoggerServiceHandler();
		}

		public IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize)
		{
			return this._baseDevice.CreateMonitoring2ReadByteCode(varRef, out uiByteSize);
		}

		public IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
		{
			return this._baseDevice.CreateMonitoring2ReadByteCode2(ai, out uiByteSize, out stErrorMsg);
		}

		public IPLCShellServiceHandler CreatePLCShellServiceHandler()
		{
			return this._baseDevice.CreatePLCShellServiceHandler();
		}

		public byte[] CreateReadMonitoringService(IVarRef varRef, int id)
		{
			return this._baseDevice.CreateReadMonitoringService(varRef, id);
		}

		public byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg)
		{
			return this._baseDevice.CreateReadMonitoringService2(ai, id, out stErrorMsg);
		}

		public IDeviceRightsManagement CreateRightsManagement()
		{
			return this._baseDevice.CreateRightsManagement();
		}

		public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
		{
			return this._baseDevice.CreateService(lCommandGroup, nCommand);
		}

		public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId)
		{
			return this._baseDevice.CreateService(lCommandGroup, nCommand, nProtocolId);
		}

		public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory)
		{
			return this._baseDevice.CreateTraceManager(factory);
		}

		public IDeviceUserManagement CreateUserManagement()
		{
			return this._baseDevice.CreateUserManagement();
		}

		public void DeleteApplication(string stApplication)
		{
			this._baseDevice.DeleteApplication(stApplication);
		}

		public void Disconnect()
		{
			this._baseDevice.Disconnect();
		}

		public void EndConnect(IAsyncResult asyncResult)
		{
			this._baseDevice.EndConnect(asyncResult);
		}

		public void EndDisconnect(IAsyncResult asyncResult)
		{
			this._baseDevice.EndDisconnect(asyncResult);
		}

		public IServiceReader EndExecuteService(IAsyncResult asyncResult)
		{
			return this._baseDevice.EndExecuteService(asyncResult);
		}

		public void EndSharedConnect(IAsyncResult asyncResult)
		{
			this._baseDevice.EndSharedConnect(asyncResult);
		}

		public void EndSharedDisconnect(IAsyncResult asyncResult)
		{
			this._baseDevice.EndSharedDisconnect(asyncResult);
		}

		/// <summary>
		/// Execute a service 
		/// </summary>
		/// <remarks>
		/// Overridden to monitor when app is being loaded onto target
		/// </remarks>
		/// <param name="service"></param>
		/// <returns></returns>
		public IServiceReader ExecuteService(IServiceWriter service)
		{
			// Determine if this is the create app command
			ushort cmd;
			ushort cmdGroup = 0;
			// The command and group are read from private header fields by reflection; if either
			// read fails, the service is sent without any check.
			if (ReflectionHelper.TryGetNestedValue<ushort>(service, "_header._usCmd", out cmd) &&
				ReflectionHelper.TryGetNestedValue<ushort>(service, "_header._usCmdGroup", out cmdGroup))
			{
				// Notify that a create app command is being issued
				// Note: 0x24 is CHANGE_PROJECT and 0x2 is SCD_CLASS_PLCSTATE
				if (cmd == 0x24 && cmdGroup == 0x2) 
				{
					// With no subscribers the command is sent without any event being raised.
					if (BeforeCreateAppOnDevice != null)
					{
						// A fresh args object per command, carrying the device object's guid.
						var args = new OnlineCancelEventArgs(this._guidDeviceObject);
						this.BeforeCreateAppOnDevice(this, args);

						// Cancel this command if the handler throws an exception
						if (args.Exception != null)
						{
							// The handler's own exception is not rethrown; callers see an
							// OperationCanceledException and the command is never sent.
							throw new OperationCanceledException();
						}
					}
				}
			}
			// Every service, including a create-application command that was not cancelled, is
			// executed by the wrapped device.
			return this._baseDevice.ExecuteService(service);
		}

		public IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout)
		{
			return this._baseDevice.ExecuteServiceSyncronously(serviceWriter, timeout);
		}

		public void ForceDisconnect()
		{
			this._baseDevice.ForceDisconnect();
		}

		public IDeviceAddress GetDeviceAddressInUse()
		{
			return this._baseDevice.GetDeviceAddressInUse();
		}

		public Guid GetGatewayInUse()
		{
			return this._baseDevice.GetGatewayInUse();
		}

		public void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
		{
			this._baseDevice.GetServiceStatus(asyncres, out nStatus, out byScalingFactor, out nItemsComplete, out nTotalItems);
		}

		public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
		{
			return this._baseDevice.GetTargetIdent(out stDeviceName, out stVendorName, out stNodeName);
		}

		public bool HasProperty(TargetProperties tarp)
		{
			return this._baseDevice.HasProperty(tarp);
		}

		/// <summary>
		/// Must be the first call on this object; a wrapped device that does not implement
		/// IOnlineDevice23 is rejected with an exception and nothing is hooked.
		/// </summary>
		public void Initialize(Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap)
		{
			// Convert the base device
			this._baseDevice = onlinedeviceToWrap as IOnlineDevice23;
			if (this._baseDevice == null)
			{
				throw new Exception("Unable to get base MCi online device.");
			}

			// These subscriptions make the wrapper's events fire whenever the wrapped device
			// raises its own.
			this._baseDevice.AfterDeviceLogin += this.OnAfterDeviceLogin;
			this._baseDevice.AfterDeviceLogout += this.OnAfterDeviceLogout;
			this._baseDevice.BeforeDeviceLogin += this.OnBeforeDeviceLogin;
			this._baseDevice.BeforeDeviceLogout += this.OnBeforeDeviceLogout;

			this._baseDevice.DuringDeviceLogin += this._baseDevice_DuringDeviceLogin;

			this._baseDevice.BeforeWriteVariables += this._baseDevice_BeforeWriteVariables;
			_guidDeviceObject = guidDeviceObject;
		}

		public void LoadBootApplication(string stAppName)
		{
			this._baseDevice.LoadBootApplication(stAppName);
		}

		public string[] ReadApplicationList()
		{
			return this._baseDevice.ReadApplicationList();
		}

		public string[] ReadApplicationList(int nStartIndex, int nMaxCount)
		{
			return this._baseDevice.ReadApplicationList(nStartIndex, nMaxCount);
		}

		public void ReadApplicationList(out string[] names, out ApplicationState[] states)
		{
			this._baseDevice.ReadApplicationList(out names, out states);
		}

		public void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos)
		{
			this._baseDevice.ReadApplicationList2(out appNames, out appInfos);
		}

		public void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos)
		{
			this._baseDevice.ReadApplicationList2(nStartIndex, nMaxCount, out appNames, out appInfos);
		}

		public void RegisterBootApplication(string stAppName)
		{
			this._baseDevice.RegisterBootApplication(stAppName);
		}

		public void RemoveMonitoringExpression(IMonitoringExpression monexp)
		{
			this._baseDevice.RemoveMonitoringExpression(monexp);
		}

		public void ResetOrigin()
		{
			this._baseDevice.ResetOrigin();
		}

		public bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode)
		{
			return this._baseDevice.SendFileDownloadNotificationService(stApplicationName, mode);
		}

		public void SetDeviceIdentification(IDeviceIdentification deviceId)
		{
			this._baseDevice.SetDeviceIdentification(deviceId);
		}

		/// <summary>
		/// Shareds connect (with workaround for bug in firmware)
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="_3S.ElreVia.Core.Online.TargetMismatchException2"></exception>
		public void SharedConnect(object owner)
		{
			// Support for creating a Gateway
			this.CheckGateway();

			// Support for workaround for bug in runtime version
			// The latest firmware versions are reporting the incorrect
			// runtime version on ports other that eth0. This results
			// in the next connection attempt failing because no runtime
			// files are found for that version.
			var targetVersion = this.GetTargetRuntimeVersion();
			// Forwards to the wrapped device, which caches the version it last read from the
			// device.
			var deviceVersion = this.RuntimeSystemVersion;
			var attemptRetry = false;
			if (targetVersion != null && deviceVersion != null)
			{
				try
				{
					// Only a real mismatch triggers the workaround; equal versions leave
					// attemptRetry false.
					if (targetVersion.CompareTo(deviceVersion) != 0)
					{
						// Clear out the existing version cached with the 
						// device object. This will force elrevia to 
						// re-read the version when the next connection
						// is made.
						ReflectionHelper.SetField(this._baseDevice, "_runtimeVersion", null, true);

						// Check to see if we could form a connection with
						// the target version resolved from the settings file
						if (this.RuntimeSystemVersion.CompareTo(targetVersion) != 0)
						{
							// The wrapped device reported a version again after its cache was
							// cleared and it still differs, so one extra connect attempt is
							// allowed on failure.
							attemptRetry = true;
						}
					}
				}
				catch (Exception)
				{
					// Any failure while comparing or clearing the cache also allows the single
					// retry.
					attemptRetry = true;
				}
			}

			// Proceed with the connection
			try
			{
				// The first attempt; only OnlineManagerException is handled, other exceptions pass
				// straight to the caller.
				this._baseDevice.SharedConnect(owner);
			}
			catch (OnlineManagerException)
			{
				// Check the username and password of the connected device to the
				// one selected in the tree
				var deviceAddr = DeviceObject?.CommunicationSettings?.Address as ICTDeviceAddress;
				// The identity check runs only when the device address is of the project's own
				// address type; otherwise it goes straight to the retry decision.
				if (deviceAddr != null)
				{
					// Read the runtime version from the device
					IDeviceVersion baseVer;
					int swProjectVer, swCompTimestamp, swUnitBuildTimestamp;
					// Reads the version information directly from the device, independent of the
					// failed platform connection.
					baseVer = FirmwareHelper.ReadTargetVersion(deviceAddr, 
						out swProjectVer, 
						out swCompTimestamp, 
						out swUnitBuildTimestamp);

					if (baseVer != null)
					{
						// First format the device ID (this can vary based on firmware version)
						var parts = baseVer.DeviceDescriptionId.Split(new char[] { ' ' });
						string onlineTargetIdent = string.Empty;
						// Normalises a short second part to four digits, e.g. "ABC 12" becomes
						// "ABC 0012"; ids with other shapes are used unchanged.
						if (parts.Length == 2 && parts[1].Length < 4)
						{
							var version = parts[1].PadLeft(4, '0');
							onlineTargetIdent = parts[0] + " " + version;
						}
						else
						{
							onlineTargetIdent = baseVer.DeviceDescriptionId;
						}

						// Next lookup the device in our list of supported Ids
						var onlineDevice = DeviceHelper.FenveZaProgrammableModules.FirstOrDefault(m => m.Value.DeviceIdentification.Id == onlineTargetIdent).Value;

						// Compare the Ids from the online device and the one selected by the user
						if (onlineDevice != null && onlineDevice.DeviceIdentification.Id != DeviceObject.DeviceIdentification.Id)
						{
							// Display names for the message come from the matched module and from
							// the project device, not from the raw id.
							var reqDev = onlineDevice.DeviceInfo.Name;
							var selDev = DeviceObject.DeviceInfo.Name;
							var message = $"The selected target system '{selDev}' is different from the connected device '{reqDev}'.";

							// The onlineDevice is apparently not the connected device!
							throw new TargetMismatchException2(message,
								DeviceObject.DeviceIdentification,
								onlineDevice.DeviceIdentification,
								onlineDevice.DeviceInfo.Vendor,
								reqDev,
								TargetMismatchException.MismatchReason.Other1);
						}
					}
				}

                // Reached when the device is unknown, matches the selection, or could not be read;
                // the mismatch check above runs whether or not a retry is allowed.
                if (attemptRetry)
				{
					// A single retry with no handler, so a second failure propagates to the
					// caller.
					this._baseDevice.SharedConnect(owner);
				}
				else
				{
					// A bare throw keeps the original exception and its stack trace.
					throw;
				}
			}
		}

		/// <summary>
		/// Unlike SharedConnect, no gateway or version handling is done on disconnect.
		/// </summary>
		public void SharedDisconnect(object owner)
		{
			this._baseDevice.SharedDisconnect(owner);
		}

		public void SwitchOperatingMode(DeviceOperatingMode mode)
		{
			this._baseDevice.SwitchOperatingMode(mode);
		}

		public void Wink()
		{
			this._baseDevice.Wink();
		}

		/// <summary>
		/// Any BeforeWriteVariables raised by the wrapped device during this call reaches
		/// subscribers through the handler hooked in Initialize.
		/// </summary>
		public void WriteVariables(IOnlineVarRef[] variables)
		{
			this._baseDevice.WriteVariables(variables);
		}

		public void SetTargetDescription(ITargetDescription targetDescription)
		{
			this._baseDevice.SetTargetDescription(targetDescription);
		}

		/// <summary>
		/// Overload taking a reset configuration; forwarded unchanged like the parameterless one.
		/// </summary>
		public void ResetOrigin(ResetOriginConfigurations configuration)
		{
			this._baseDevice.ResetOrigin(configuration);
		}

		public void ResetLoggedOnUser()
		{
			this._baseDevice.ResetLoggedOnUser();
		}

		/// <summary>
		/// The credentials are kept only by the wrapped device; this wrapper's LoggedOnPassword
		/// still reports an empty string.
		/// </summary>
		public void SetLoggedOnUser(string stUser, string stPassword)
		{
			this._baseDevice.SetLoggedOnUser(stUser, stPassword);
		}

		public bool SendEchoService(bool bSendPayload, out TimeSpan duration, out int nPayloadSize)
		{
			return this._baseDevice.SendEchoService(bSendPayload, out duration, out nPayloadSize);
		}

		/// <summary>
		/// Overload that also returns the runtime version reported with the target identification.
		/// </summary>
		public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName, out Version runtimeVersion)
		{
			return this._baseDevice.GetTargetIdent(out stDeviceName, out stVendorName, out stNodeName, out runtimeVersion);
		}

		#endregion
	}
}

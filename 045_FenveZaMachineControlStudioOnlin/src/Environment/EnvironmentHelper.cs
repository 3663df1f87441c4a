using System.Collections.Generic;
using _3S.ElreVia.ApplicationObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.DeviceObject;
using System;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
	/// <summary>
	/// Helper for IDeviceCommandEnvironment and IAppCommandEnvironment.
	/// </summary>
	internal class EnvironmentHelper
	{
		/// <summary>
		/// Shared by every helper, so only one thread at a time waits on a comms response.
		/// </summary>
		private static readonly object WaitingResponseLock = new object();

		private IObject _origin;
		private Protocol _protocol;
		private CommsAddress _address;
		/// <summary>
		/// Keyed by MakeKey; only successful reads are cached, so a failed read is tried again on
		/// the next call.
		/// </summary>
		private SortedDictionary<uint, ParameterWithType> _cachedValues;

		private EnvironmentHelper(IObject origin)
		{
			_origin = origin;
			_cachedValues = new SortedDictionary<uint, ParameterWithType>();
		}

		public static EnvironmentHelper CreateFromDevice(IDeviceObject device)
		{
			return new EnvironmentHelper(device);
		}
		public static EnvironmentHelper CreateFromApplication(IApplicationObject app)
		{
			return new EnvironmentHelper(app);
		}

		/// <summary>
		/// A read that fails to send still counts as a response; only a failed connection or a
		/// timeout while waiting gives false.
		/// </summary>
		public bool CheckComms()
		{
			InitialiseComms();
			ECMPReadRequest comms = new ECMPReadRequest();
			using (PollingCommsUser commsUser = NewPollingCommsUser(_protocol))
			{
				if (commsUser == null)
				{
					return false;
				}
				if (commsUser.Read(_address, comms) == T_STATUS.CS_SUCCESS)
				{
					// Wait for response.
					object response;
					var status = WaitForResponse(commsUser, out response);
					if (status == T_RESPONSE_STATUS.CS_TIMED_OUT)
					{
						return false;
					}
				}
			}
			return true;
		}

		public ParameterWithType GetParameter(int slot, int menu, int parameter)
		{
			ParameterWithType pvt;
			uint key = MakeKey(slot, menu, parameter);
			if (_cachedValues.TryGetValue(key, out pvt))
			{
				return pvt;
			}

			// Comms are set up lazily, so a cached value never needs a connection.
			InitialiseComms();
			var comms = new ECMPReadWithTypeRequest();
			// A drive menu parameter on the base device is addressed by menu and parameter alone.
			if (slot == 0 && _address.OptionAddressAsInteger == 0)
			{
				// Need to use ECMP addresses to get drive menu parameters.
				comms.Parameters.Add(new ParameterID(menu, parameter));
			}
			else
			{
				// Need full address to get at option parameters.
				comms.Parameters.Add(new ParameterID(slot, menu, parameter));
			}

			using (PollingCommsUser commsUser = NewPollingCommsUser(_protocol))
			{
				if (commsUser != null && commsUser.ReadWithType(_address, comms) == T_STATUS.CS_SUCCESS)
				{
					object response;
					if (WaitForResponse(commsUser, out response) == T_RESPONSE_STATUS.CS_SUCCESS)
					{
						var data = (response as ECMPReadWithTypeResponse);
						if ((data != null) && (data.OverallStatus == T_PARAMETER_ACCESS_STATUS.CS_SUCCESS) && (data.ParameterValues.Count > 0))
						{
							ParameterWithType result = data.ParameterValues[0];
							// The cache holds the first value of the response for this key.
							_cachedValues.Add(key, result);
							return result;
						}
						else
						{
							throw new InvalidOperationException("Invalid response to parameter request.");
						}
					}
					else
					{
						throw new InvalidOperationException("Parameter request timed out.");
					}
				}
				else
				{
					throw new InvalidOperationException("Failed to send parameter request.");
				}
			}
		}

		#region Private methods
		/// <summary>
		/// Gets comms protocol by connecting to the drive/controller if necessary.
		/// </summary>
		private void InitialiseComms()
		{
			// Protocol and address are made once per helper and then reused.
			if (_protocol == null || _address == null)
			{
				// An application has no address of its own, so the device above it in the project
				// is used.
				IDeviceObject device = _origin as IDeviceObject;
				if (device == null)
				{
					device = ProjectHelper.FindObjectAbove<IDeviceObject>(_origin.MetaObject);
				}
				ICTDeviceAddress ctDeviceAddress = device.CommunicationSettings.Address as ICTDeviceAddress;
				if (ctDeviceAddress == null)
				{
					throw new NotSupportedException("Communications with the device before application login are not supported.");
				}
				_protocol = ctDeviceAddress.CreateCommsProtocol();
				_address = ctDeviceAddress.CreateCommsAddress();
			}
		}

		/// <summary>
		/// Creates a new <see cref="PollingCommsUser"/> object for the given protocol.
		/// </summary>
		internal static PollingCommsUser NewPollingCommsUser(Protocol protocol, int timeout = 0)
		{
			// Set up timeouts - want either the Default device command timeout value for a device 
			// (Specific value for link, Unicast, Broadcast). Or a specific timeout.
			CommunicationsTimeouts timeouts = PollingCommsUser.Timeouts();
			// A timeout of 0 means the drive connection default is used. This sets the timeouts on
			// PollingCommsUser, not on the one user created here.
			timeouts.DefaultTimeout = timeout == 0 ? ExternalTimeoutValues.DriveConnectionTimeout : timeout;
			PollingCommsUser.SetTimeouts(timeouts);

			PollingCommsUser commsUser = new PollingCommsUser();
			if (commsUser.Go(protocol) == T_STATUS.CS_SUCCESS)
			{
				return commsUser;
			}
			// Callers get null when Go fails, and null must be checked before using the result.
			return null;
		}
		/// <summary>
		/// Waits for the comms to complete a transaction.
		/// </summary>
		/// <param name="commsUser">The comms user to wait on.</param>
		/// <param name="responseData">The response data if successful.</param>
		/// <returns>The status of the command.</returns>
		private static T_RESPONSE_STATUS WaitForResponse(PollingCommsUser commsUser, out object responseData)
		{
			T_RESPONSE_STATUS status;
			lock (WaitingResponseLock)
			{
				// Timeout should have taken care of this for us.
				while (commsUser.ResponseWaiting(out responseData, out status) == false)
				{
					// Windows is single threaded and comms is sync so we
					// enter a busy loop. Do the obvious thing - let ELREVIA
					// run in the idle time.
					Application.DoEvents();
				}
				return status;
			}
		}

		/// <summary>
		/// Packs slot into bits 24-31, menu into 12-23 and parameter into 0-11; for example slot 1,
		/// menu 2, parameter 3 gives 0x01002003.
		/// </summary>
		private static uint MakeKey(int slot, int menu, int parameter)
		{
			// Values out of range would spill into the next field and clash with other keys, so
			// they throw.
			if (slot < 0 || slot > 255) throw new ArgumentException("slot");
			if (menu < 0 || menu > 0xFFF) throw new ArgumentOutOfRangeException("menu");
			if (parameter < 0 || parameter > 0xFFF) throw new ArgumentOutOfRangeException("parameter");
			return (uint)(((slot << 24) | (menu << 12) | parameter));
		}

		private static IParameterValueManager GetApplicationParameterValueManager(IApplicationObject application)
		{
			// Picks where parameter values come from by application type: none for a non-CT
			// application, the online application for the DS401 type, and otherwise the NGA online
			// service.
			if (!(application is ICTApplication))
			{
				// No parameter manager can be loaded, must be a non-ct application.
				return null;
			}
			else if ((application as ICTApplication).ApplicationType == CTProgramImageType.CT_NGA_DS401)
			{
				// Get OnlineService from ELREVIA and get parameter manager.
				IOnlineApplication onlineApplication = SystemInstances.OnlineMgr.GetApplication(application.ApplicationGuid);
				if (onlineApplication is IParameterValueManagerProvider)
				{
					return (onlineApplication as IParameterValueManagerProvider).GetParameterValueManager();
				}
				else
				{
					throw new InvalidOperationException("DUP Online Application no longer supports the IParameterValueManagerProvider interface.");
				}
			}
			else
			{
				//we have to switch to the service because NgaOnlineApplicatons don't support IParameterValueManagerProvider 
				INgaOnlineService ngaOnlineService = GetNgaOnlineService(application);
				if (ngaOnlineService == null)
					throw new InvalidOperationException("Can not obtain an online service for non ct application");
				IParameterValueManager pvm = ngaOnlineService.GetParameterValueManager();
				if (pvm == null)
					throw new InvalidOperationException("Can not obtain an parameter manager for ct application");
				// The service is disconnected once the manager is obtained, so the manager is used
				// without a live service connection.
				ngaOnlineService.Disconnect();
				return pvm;
			}
		}
		private static INgaOnlineService GetNgaOnlineService(IApplicationObject application)
		{
			var comp = ComponentManager.Singleton.CreateInstance<INgaOnlineService>(ObjectGuids.Mcs.NgaOnlineService);
			var device = ProjectHelper.FindObjectAbove<IDeviceObject>(application);
			if (device != null)
				if (comp.Connect(device.CommunicationSettings.Address))
					return comp;

			// Also reached when no device is found above the application or Connect fails.
			throw new InvalidOperationException("Can not obtain a NGA service");
		}
		#endregion
	}
}

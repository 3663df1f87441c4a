using System;
using System.Linq;
using FenveZa.CommsServer;
using FenveZa.Comms;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.OnlineRuleService;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Comms.DupMessages;
using _3S.ElreVia.Core.Components;

namespace FenveZa.ElreVia.Comms.Firmware
{
	/// <summary>
	/// Encapsulation of a firmeware checking rule that compares and reports upon the current firmware version of the target device against the minimum version defined in the device.json data of the device.
	/// </summary>
	public class MinimumFirmwareCheckRule : IOnlineDeviceRule
	{
		/// <summary>
		/// The unique rule instance for firmware checks
		/// </summary>
		public static readonly RuleMetadata Info = new RuleMetadata(
			new Guid("A9685FDD-A07D-40CB-AC21-723A6848D21F"),
			RuleType.Warning,
			"Minimum Firmware Check",
			false);

		/// <summary>
		/// Creates a new MinimumFirmwareCheckRule instance.
		/// </summary>
		public MinimumFirmwareCheckRule()
		{
		}

		/// <summary>
		/// Attempts to retrieve the RequiredVersion value from a device that indicates the minimimum firmware version required to download to the device. Returns false if no version is declared.
		/// </summary>
		/// <param name="device">The target device to search for minimum version data.</param>
		/// <param name="requiredVersion">The version required on the downloaded device.</param>
		/// <returns>A true state and updated requiredVersion out param if version data was found; else false state.</returns>
		public static bool TryGetRequiredVersion(IDeviceObject device, out Version requiredVersion)
		{
			requiredVersion = FirmwareHelper.GetMinimumFirmwareVersion(device);
			// True only when the declared version is strictly greater than 0.0.0; a declared "0.0"
			// or "0.0.0" is treated as no minimum.
			return requiredVersion > FirmwareHelper.NoVersion;
		}

		private bool TryGetVersion(ICTDeviceAddress deviceAddr, out Version version)
		{
			// A device with a non-CT address arrives here as null through the "as" cast in
			// PerformCheck.
			if (deviceAddr == null)
			{
				//no concrete device to interogate - not supposed to run in this case but we should ensure
				//we can't proceed without a MCi device or some particularly odd circumstances
				version = null;
				return false;
			}

			// Repeats the identify exchange in FirmwareHelper.ReadTargetVersion but keeps only the
			// Version.
			using (var usr = CommsHelper.NewPollingCommsUser(deviceAddr.CreateCommsProtocol(), 0, 0))
			{
				//send a request for the ECMP firmware version in ASCII format (human-readable)
				usr.Identify(deviceAddr.CreateCommsAddress(), new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.PHYS_FIRMWARE_VERSION));
				object response;
				var rspValue = CommsHelper.WaitForResponse(usr, out response);
				if (rspValue == T_RESPONSE_STATUS.RSP_OK)
				{
					ECMPIdentifyResponse idRsp = response as ECMPIdentifyResponse;
					if (idRsp != null)
					{
						// If the parsed version's Version is null, no version is reported and
						// PerformCheck warns that the version could not be retrieved.
						DeviceVersion pkgFVer = DeviceVersion.ParseVersionSummary(idRsp.AttributeData);
						version = pkgFVer.Version;
						return version != null;
					}
				}
			}
			
			//no data
			version = null;
			return false;
		}

		#region IOnlineDeviceRule Members

		/// <summary>
		/// Gets the metadata wrapper instance for the rule instance.
		/// </summary>
		public RuleMetadata Metadata
		{
			get
			{
				return Info;
			}
		}

		/// <summary>
		/// Performs a check of the present state of the device against its version data and required version data.
		/// </summary>
		/// <param name="checkEnvironment">A device processing environment with access to the target device.</param>
		/// <returns>A Result instance containing check information.</returns>
		public Result PerformCheck(IDeviceCheckingEnvironment checkEnvironment)
		{
			Version requiredVersion;

			if (TryGetRequiredVersion(checkEnvironment.Device, out requiredVersion))
			{
				//rqMao is a formatted representation of the required version, used for user
				//reporting to the interface
				string rqMao = string.Format("V{0:D2}.{1:D2}.{2:D2}.{3:D2}", requiredVersion.Major, requiredVersion.Minor, requiredVersion.Build, requiredVersion.Revision);

				//retrieve the current firmware version of the target device to match against the currently supported
				Version currVersion;
				if (TryGetVersion(checkEnvironment.Device.CommunicationSettings.Address as FenveZa.ElreVia.Comms.ICTDeviceAddress, out currVersion))
				{
					//format the device version the same way for reporting
					string trgM = string.Format("V{0:D2}.{1:D2}.{2:D2}.{3:D2}", currVersion.Major, currVersion.Minor, currVersion.Build, currVersion.Revision);

					string pass;
					// Version comparison is part by part, so 1.10 is newer than 1.9; a three-part
					// minimum compared with the same four-part device version counts as lower and
					// passes.
					if (currVersion >= requiredVersion)
					{
						//the firmware meets the required version, so report success
						pass = String.Format("The firmware has at least the minimum required version ({0}).", rqMao);
						return new Result(State.Pass, pass);
					}
					else
					{
						//device needs a firmware upgrade
						string fail = String.Format("The firmware version ({0}) is out of date.", trgM);

						// HS drives get a statement of the required version; other devices get an
						// instruction to update.
						string upgrade = DeviceHelper.IsDeviceHSDrive(checkEnvironment.Device) ? "Firmware version " + rqMao + " is required for " + checkEnvironment.Device.DeviceInfo.Name + "." : "Please update the " + checkEnvironment.Device.DeviceInfo.Name + " firmware to at least version " + rqMao + ".";

						// An outdated firmware gives a warning, not a failure, matching the rule's
						// Warning type in Info.
						return new Result(State.Warning, fail + " " + upgrade);
					}
				}
				else
				{
					//we've discovered a minimum version in the configuration, but can't retrieve a version from the device, indicates comms issues
					return new Result(State.Warning, "Unable to retrieve device firmware version for checking.");
				}
			}
			else
			{
				//no minimum version is set, so we should pass checks without prompting to the user
				return new Result(State.Pass, "No minimum firmware version required.");
			}
		}

		/// <summary>
		/// This rule does not support mitigation commands. This method will throw a NotSupportedException.
		/// </summary>
		/// <param name="commandEnvionment">This parameter is not used.</param>
		/// <param name="commandId">This parameter is not used.</param>
		/// <exception cref="NotSupportedException">This method is not supported.</exception>
		public void ExecuteMitigationCommand(IDeviceCommandEnvironment commandEnvionment, Guid commandId)
		{
			// Info declares no mitigation support, so callers are not expected to reach this.
			throw new NotSupportedException("The minimum firmeware check does not support mitigation commands.");
		}

		#endregion
	}
}

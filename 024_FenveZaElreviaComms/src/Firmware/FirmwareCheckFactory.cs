using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.OnlineRuleService;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.ElreVia.Comms.Firmware
{
	/// <summary>
	/// Factory class for online firmware checking rules.
	/// </summary>
	[TypeGuid("{FFA71D88-C6FE-414E-B185-9F6756EE2937}")]
	public class FirmwareCheckFactory : IOnlineRuleFactory
	{
		/// <summary>
		/// One instance of each rule is shared by every call to GetDevicePreDownloadRules.
		/// </summary>
		private MinimumFirmwareCheckRule _minimumDriveFirmwareCheck;
		private AxisCountLimitOnlineRule _axisCountCheck;

		/// <summary>
		/// Creates a new factory instance holding the rule checkers it offers.
		/// </summary>
		public FirmwareCheckFactory()
		{
			//stateless checkers can be made once and referenced
			_minimumDriveFirmwareCheck = new MinimumFirmwareCheckRule();
			_axisCountCheck = new AxisCountLimitOnlineRule();
		}

		/// <summary>
		/// Gets a collection of available rules for configuring the target online download listing.
		/// </summary>
		public IEnumerable<FenveZa.MachineControlStudio.OnlineRuleService.Rule.RuleMetadata> AvailableRules
		{
			get
			{
				// A new array is built on every read, so callers may keep or change it without
				// affecting the factory.
				return new MachineControlStudio.OnlineRuleService.Rule.RuleMetadata[]
					{
						_minimumDriveFirmwareCheck.Metadata,
						_axisCountCheck.Metadata
					};
			}
		}

		/// <summary>
		/// Gets an enumeration of rule interfaces that may be applied to the specified device instance.
		/// </summary>
		/// <param name="device">An IDeviceObject instance representing a device for which rules are being requested.</param>
		/// <returns>An enumerable collection of rule objects that may be applied to the specified device.</returns>
		public IEnumerable<IOnlineDeviceRule> GetDevicePreDownloadRules(IDeviceObject device)
		{
			// Capacity 2 matches the most rules this method can add.
			List<IOnlineDeviceRule> rules = new List<IOnlineDeviceRule>(2);

			//if we're checking HS, we include the axis count check for the target
			if (MachineControlStudio.Common.Helpers.CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(device) == CTProgramImageType.HighSpeed)
			{
				rules.Add(_axisCountCheck);
			}

			//include the firmware check only where the device.json declares a minimum firmware version
			Version reqVersion;
			// The version read here is discarded; PerformCheck reads it again when the rule runs.
			if (MinimumFirmwareCheckRule.TryGetRequiredVersion(device, out reqVersion))
			{
				rules.Add(_minimumDriveFirmwareCheck);
			}

			// Can be empty but never null, unlike GetApplicationPreDownloadRules.
			return rules;
		}

		/// <summary>
		/// Gets an enumeration of rule interfaces that may be applied to the specified application instance.
		/// </summary>
		/// <param name="application">An IDeviceObject instance representing an application for which rules are being requested.</param>
		/// <returns>An enumerable collection of rule objects that may be applied to the specified application.</returns>
		public IEnumerable<IOnlineAppRule> GetApplicationPreDownloadRules(_3S.ElreVia.ApplicationObject.IApplicationObject application)
		{
			// Returns null rather than an empty sequence, so callers must handle null for
			// application rules.
			return null;
		}
	}
}

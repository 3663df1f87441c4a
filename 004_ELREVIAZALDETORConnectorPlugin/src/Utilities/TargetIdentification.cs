/*
 * Plain data holders describing an identified device target, including its versions, naming,
 * flags, channel count and IP addresses with netmasks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
	public class TargetIdentification
	{
		public DeviceType Type { get; set; }
		public uint TargetID { get; set; }

		public Version Version { get; set; }

		public string Name { get; set; }

		public string Vendor { get; set; }

		public string NodeName { get; set; }

		public Version RuntimeCoreVersion { get; set; }

		public string SerialNumber { get; set; }

		public TargetIdentFlags Flags { get; set; }

		public ushort NumChannels { get; set; }

		public List<IPAddressAndNetmask> IPAddresses { get; set; }
	}

	public readonly struct IPAddressAndNetmask
	{
		public readonly IPAddress Address;
		public readonly IPAddress NetMask;

		/// <summary>
		/// Both values are required, and a null address or mask throws, so each instance built
		/// through this constructor carries both; a default-initialised struct still holds nulls.
		/// </summary>
		public IPAddressAndNetmask(IPAddress address, IPAddress netMask)
		{
			if (address == null) throw new ArgumentNullException(nameof(address));
			if (netMask == null) throw new ArgumentNullException(nameof(netMask));
			NetMask = netMask;
			Address = address;
		}
	}
}

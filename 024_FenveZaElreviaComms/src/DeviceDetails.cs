/*
 * A plain settable record of a device, whose ProductType is computed on each read from the other
 * fields.
 */
using FenveZa.CommsServer;
using System.Net;
using System;
using FenveZa.ElreVia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.Elrevia.Comms
{
	public class DeviceDetails : IDeviceDetails
	{
		public string Name { get; set; }

		public CommsAddress Address { get; set; }

		public IPAddress InterfaceAddress { get; set; }

		public Protocol Protocol { get; set; }

		public DeviceId Id { get; set; }

		public uint Type { get; set; }

		public string Vendor { get; set; }

		public uint Version { get; set; }

		public string ProductType
		{
			get {
				// With a non-null Id, the name comes from Type and Id. A null or empty result, or
				// a null Id, falls back to a module lookup by OptionId.
				var deviceName = Id != null
						? DeviceHelper.GetDeviceName(Type, Id)
						: string.Empty;

				if (!string.IsNullOrEmpty(deviceName)) {
					return deviceName;
				}
				return Elrevia.Plugins.ApplicationsProgramming.DeviceHelper.LookupModuleName(this.OptionId);
			}
		}

		public int OptionId { get; set; }
	}
}

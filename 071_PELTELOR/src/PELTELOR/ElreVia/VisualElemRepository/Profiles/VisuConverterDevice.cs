using System;
using System.Linq;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>The device the visualization code converter resolves library placeholders with.</summary>
	internal static class VisuConverterDevice
	{
		private const string DeviceName = "VisuCodeConverter";

		/// <summary>The installed device description of that name; null when it is not installed.</summary>
		public static IDeviceIdentification DeviceIdentification =>
			APEnvironment.DeviceRepository.GetAllDevices()
				.FirstOrDefault(d => string.Equals(d.DeviceInfo?.Name, DeviceName, StringComparison.OrdinalIgnoreCase))?.DeviceIdentification;
	}
}

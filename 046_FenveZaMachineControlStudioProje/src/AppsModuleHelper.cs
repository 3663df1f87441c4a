/*
 * Resolves a device id string against the FenveZaDevices collection and reads identification and
 * naming data from the match, giving null or "Unknown" when nothing matches.
 */
using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    internal static class AppsModuleHelper
    {
        public static IDeviceDescription GetCtDeviceDescription(string deviceId)
        {
            // Matches on the identification Id only, not the type; with several matches the first
            // in enumeration order wins, and no match gives null.
            return Elrevia.Plugins.ApplicationsProgramming.DeviceHelper.FenveZaDevices.Values.FirstOrDefault(d => d.DeviceIdentification.Id == deviceId);
        }

        public static _3S.ElreVia.Core.Device.IDeviceIdentification GetCtDeviceIdentification(string deviceId)
        {
            return GetCtDeviceDescription(deviceId)?.DeviceIdentification;
        }

        public static string GetDefaultInstanceName(string deviceId)
        {
            IDeviceDescription d = GetCtDeviceDescription(deviceId);

            // A missing device and one whose info lacks IDeviceInfo4 both give "Unknown"; an empty
            // default name is returned as is.
            if (d?.DeviceInfo is IDeviceInfo4 deviceInfo4)
            {
                return deviceInfo4.DefaultInstanceName;
            }

            return "Unknown";
        }

        public static string GetName(string deviceId)
        {
            IDeviceDescription d = GetCtDeviceDescription(deviceId);

            if (d != null)
            {
                return d.DeviceInfo.Name;
            }

            return "Unknown";
        }
    }
}

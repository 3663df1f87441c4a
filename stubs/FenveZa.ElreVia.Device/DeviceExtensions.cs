// Stand-in for the maker's device library: what a device tells of its CT identity and hardware,
// asked of the device interpreter and the hardware compatibility helper.
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Comms;

namespace FenveZa.ElreVia.Device
{
    public static class DeviceExtensions
    {
        /// <summary>The CT identification in the device's description; null for any other device.</summary>
        public static CTDeviceIdentification GetCTDeviceIdentifcationInfo(this IDeviceInfo info)
        {
            return DeviceHelper.DeviceInterpreter.GetCTDeviceIdentifcationInfo(info);
        }

        /// <summary>The kind of CT program image the device runs (NotCTProgramImage for any other device).</summary>
        public static CTProgramImageType GetCTProgramImageType(this IDeviceObject device)
        {
            return DeviceHelper.DeviceInterpreter.GetCTProgramImageType(device);
        }

        /// <summary>True when the hardware online is compatible with the project's device.</summary>
        public static bool IsCompatibleHardwareVersion(this IDeviceObject device, out bool identified, out bool onlineChecked, out HardwareIdentifier hwIdent)
        {
            return DeviceHelper.DupCompatibilityHelper.IsCompatibleHardwareVersion(device, out identified, out onlineChecked, out hwIdent);
        }
    }
}

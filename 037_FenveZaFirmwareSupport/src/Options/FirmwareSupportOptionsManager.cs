using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.FirmwareSupport.Options
{
    /// <summary>
    /// The user's options of the firmware update: the firmware file last used for each kind of
    /// device (by its identification type and id).
    /// </summary>
    public static class FirmwareSupportOptionsManager
    {
        private const string SubKey = "FenveZa.FirmwareSupport";

        private static IOptionKey OptionKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SubKey);

        private static string ValueName(IDeviceObject device) =>
            "LastFirmwareFile " + device.DeviceIdentification.Type + " " + device.DeviceIdentification.Id;

        /// <summary>The file last used for devices of the kind; empty where none was.</summary>
        public static string GetLastFirmwareFile(IDeviceObject device)
        {
            string name = ValueName(device);
            return OptionKey.HasValue(name, typeof(string)) ? (string)OptionKey[name] : string.Empty;
        }

        public static void SetLastFirmwareFile(IDeviceObject device, string file)
        {
            OptionKey[ValueName(device)] = file ?? string.Empty;
        }
    }
}

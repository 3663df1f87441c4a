// Stand-in for the host platform: the SoftMotion settings of a controller: SoftMotion is switched
// off where the target setting "softmotion\disabled" of the controller's device type is TRUE.
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.SoftMotion;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2F6A9C14-5B3E-4D7A-8E21-6C4B0D9F3A57}")]
    [SystemInterface("_3S.ElreVia.SoftMotion.ISoftMotionPLCSettings")]
    public class SoftMotionPLCSettings : ISoftMotionPLCSettings
    {
        public bool IsSoftMotionDisabled(IDeviceObject5 device) =>
            string.Equals(((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetValue(device.DeviceIdentification, "softmotion\\disabled"), "TRUE", System.StringComparison.OrdinalIgnoreCase);
    }
}

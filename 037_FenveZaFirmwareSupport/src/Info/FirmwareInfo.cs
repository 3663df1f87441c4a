using _3S.ElreVia.DeviceObject;
using FenveZa.FirmwareSupport.Actions.Multiple;

namespace FenveZa.FirmwareSupport.Info
{
    /// <summary>
    /// The firmware of a device as its custom device data describes it: whether it can be upgraded,
    /// and the update (the root of its actions; null where only the basic information was read).
    /// </summary>
    public class FirmwareInfo
    {
        public FirmwareInfo(IDeviceObject device, bool supportUpgrading, FirmwareUpdateAction updateAction)
        {
            Device = device;
            SupportUpgrading = supportUpgrading;
            UpdateAction = updateAction;
        }

        public IDeviceObject Device { get; }

        public bool SupportUpgrading { get; }

        public FirmwareUpdateAction UpdateAction { get; }
    }
}

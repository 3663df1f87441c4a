// Stand-in for the host platform: the target settings of the devices, by device identification.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsCollection
    {
        ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceId);
    }
}

// Stand-in for the host platform: the target settings of every device type.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsContainer
    {
        ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceId);
    }
}

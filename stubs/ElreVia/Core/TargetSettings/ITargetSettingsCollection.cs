// Stand-in for the host platform: the target settings of the installed device descriptions.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsCollection
    {
        /// <summary>Null when no installed description has the identification.</summary>
        ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification);
    }
}

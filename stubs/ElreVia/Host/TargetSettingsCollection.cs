// Stand-in for the host platform: the target settings of each device description, kept in memory:
// what is written to a device's settings is what is read back for it.
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    public class TargetSettingsCollection : ITargetSettingsCollection
    {
        private readonly Dictionary<string, TargetSettings> _byDevice = new Dictionary<string, TargetSettings>();

        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceId)
        {
            string key = deviceId.Type + "/" + deviceId.Id + "/" + deviceId.Version;
            lock (_byDevice)
            {
                if (!_byDevice.TryGetValue(key, out TargetSettings settings))
                    _byDevice[key] = settings = new TargetSettings();
                return settings;
            }
        }
    }
}

// Stand-in for the host platform: which device description a device comes from.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Host
{
    public class DeviceIdentification : IDeviceIdentification
    {
        public DeviceIdentification(int nType, string stId, string stVersion)
        {
            Type = nType;
            Id = stId;
            Version = stVersion;
        }

        public int Type { get; }

        public string Id { get; }

        public string Version { get; }

        public override string ToString() => Type + " " + Id + " " + Version;
    }
}

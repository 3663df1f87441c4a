// Stand-in for the host platform: a device of a project, identified by device type and id. No
// device descriptions are installed under the stand-in, so a device has no description (DeviceInfo).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}")]
    public class DeviceObject : PlainObject, IDeviceObject5
    {
        public DeviceObject(int nType, string stId, string stVersion)
        {
            DeviceIdentification = new Identification(nType, stId, stVersion);
        }

        public IDeviceIdentification DeviceIdentification { get; }

        public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;

        public IDeviceInfo DeviceInfo => null;

        private sealed class Identification : IDeviceIdentification
        {
            public Identification(int nType, string stId, string stVersion)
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
}

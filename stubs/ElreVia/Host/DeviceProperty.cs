// Stand-in for the host platform: the property the host keeps on the meta object of each device:
// the device's identification.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{CDADFC2B-8598-4621-AD56-5B1DF7DB910F}")]
    public class DeviceProperty : IDeviceProperty
    {
        public DeviceProperty(IDeviceIdentification deviceIdentification)
        {
            DeviceIdentification = deviceIdentification;
        }

        public IDeviceIdentification DeviceIdentification { get; }
    }
}

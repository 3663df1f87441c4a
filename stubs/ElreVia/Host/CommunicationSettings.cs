// Stand-in for the host platform: a device's communication settings (its address, none at first).
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class CommunicationSettings : ICommunicationSettings
    {
        public IDeviceAddress Address { get; set; }
    }
}

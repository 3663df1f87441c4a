// Stand-in for the host platform: a service request to a device, as its writer hands it to the device.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceWriter
    {
    }
}

// Stand-in for the host platform: the traces that run on the device.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceTraceManager
    {
    }
}

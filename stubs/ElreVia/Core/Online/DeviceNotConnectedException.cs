// Stand-in for the host platform: a device that is not connected.

namespace _3S.ElreVia.Core.Online
{
    public class DeviceNotConnectedException : OnlineManagerException
    {
        public DeviceNotConnectedException(string message) : base(message)
        {
        }
    }
}

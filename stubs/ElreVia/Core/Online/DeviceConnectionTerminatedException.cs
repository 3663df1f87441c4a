// Stand-in for the host platform: a device connection that ended.

namespace _3S.ElreVia.Core.Online
{
    public class DeviceConnectionTerminatedException : OnlineManagerException
    {
        public DeviceConnectionTerminatedException(string message) : base(message)
        {
        }
    }
}

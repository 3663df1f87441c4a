// Stand-in for the host platform: a device with no free communication channel.

namespace _3S.ElreVia.Core.Online
{
    public class DeviceNoMoreChannelsException : OnlineManagerException
    {
        public DeviceNoMoreChannelsException(string message) : base(message)
        {
        }
    }
}

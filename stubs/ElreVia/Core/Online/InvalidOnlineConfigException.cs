// Stand-in for the host platform: the device object's communication settings do not let it connect.

namespace _3S.ElreVia.Core.Online
{
    public class InvalidOnlineConfigException : OnlineManagerException
    {
        public InvalidOnlineConfigException(string stMessage) : base(stMessage)
        {
        }
    }
}

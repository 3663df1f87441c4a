// Stand-in for the host platform: a device answered a service with an error code.

namespace _3S.ElreVia.Core.Online
{
    public class OnlineManager2Exception : OnlineManagerException
    {
        public OnlineManager2Exception(string message, ushort usErrorCode) : base(message)
        {
            ErrorCode = usErrorCode;
        }

        public ushort ErrorCode { get; }
    }
}

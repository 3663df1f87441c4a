// Stand-in for the host platform: a gateway that is not connected.

namespace _3S.ElreVia.Core.Online
{
    public class GWNotConnectedException : GWException
    {
        public GWNotConnectedException(string message) : base(message)
        {
        }
    }
}

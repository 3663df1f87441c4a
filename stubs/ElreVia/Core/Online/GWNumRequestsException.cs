// Stand-in for the host platform: the gateway takes no more requests (one is still running).
namespace _3S.ElreVia.Core.Online
{
    public class GWNumRequestsException : GWException
    {
        public GWNumRequestsException(string message) : base(message)
        {
        }
    }
}

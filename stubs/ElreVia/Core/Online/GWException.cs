// Stand-in for the host platform: an error of the gateway client.

namespace _3S.ElreVia.Core.Online
{
    public class GWException : System.Exception
    {
        public GWException(string message) : base(message)
        {
        }
    }
}

// Stand-in for the host platform: an error of the TLS session with a device.

namespace _3S.ElreVia.Core.Security
{
    public class TlsCommunicationException : System.Exception
    {
        public TlsCommunicationException(string message) : base(message)
        {
        }
    }
}

// Stand-in for the maker's comms server library: the protocol used to reach a device.
namespace FenveZa.CommsServer
{
    public class Protocol
    {
        public enum T_PROTOCOL
        {
        }
    }
}

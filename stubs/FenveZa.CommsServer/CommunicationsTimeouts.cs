// Stand-in for the maker's comms server library: the timeouts of the comms users (ms).
namespace FenveZa.CommsServer
{
    public class CommunicationsTimeouts
    {
        public int DefaultTimeout { get; set; }
    }
}

// Stand-in for the maker's comms server library: the protocol used to reach a device.
namespace FenveZa.CommsServer
{
    public class Protocol
    {
        public enum T_PROTOCOL
        {
            T_ETHERNET,
        }

        private readonly T_PROTOCOL _protocol;

        private Protocol(T_PROTOCOL protocol)
        {
            _protocol = protocol;
        }

        /// <summary>Ethernet (the devices of the network stand-in, see StandInNetwork).</summary>
        public static Protocol EthernetProtocol() => new Protocol(T_PROTOCOL.T_ETHERNET);

        public override bool Equals(object obj) => obj is Protocol other && other._protocol == _protocol;

        public override int GetHashCode() => (int)_protocol;

        public override string ToString() => _protocol.ToString();
    }
}

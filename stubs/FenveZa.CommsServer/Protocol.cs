// Stand-in for the maker's comms server library: the protocol used to reach a device.
namespace FenveZa.CommsServer
{
    public class Protocol
    {
        public enum T_PROTOCOL
        {
            T_ETHERNET,
            UDP_PROTOCOL = T_ETHERNET,
            RTU_PROTOCOL,
        }

        private readonly T_PROTOCOL _protocol;

        private Protocol(T_PROTOCOL protocol)
        {
            _protocol = protocol;
        }

        /// <summary>Ethernet (the devices of the network stand-in, see StandInNetwork).</summary>
        public static Protocol EthernetProtocol() => new Protocol(T_PROTOCOL.T_ETHERNET);

        /// <summary>Modbus RTU over the serial port at the baud rate.</summary>
        public static Protocol RTUProtocol(int comPort, BaudRate.T_BAUD_RATE baudRate) =>
            new Protocol(T_PROTOCOL.RTU_PROTOCOL) { ComPort = comPort, BaudRate = baudRate };

        public T_PROTOCOL Value => _protocol;

        public int ComPort { get; private set; }

        public BaudRate.T_BAUD_RATE BaudRate { get; private set; } = CommsServer.BaudRate.T_BAUD_RATE.BAUD_115200;

        public override bool Equals(object obj) => obj is Protocol other && other._protocol == _protocol && other.ComPort == ComPort;

        public override int GetHashCode() => (int)_protocol;

        public override string ToString() => _protocol.ToString();
    }
}

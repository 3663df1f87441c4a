// Stand-in for the maker's comms server library: the protocol used to reach a device: Ethernet,
// or a serial (RTU) link on a COM port at a baud rate.
namespace FenveZa.CommsServer
{
    public class Protocol
    {
        public enum T_PROTOCOL
        {
            T_ETHERNET,
            /// <summary>The serial link; its name is the one stored addresses hold (the aliases share its value).</summary>
            RTU,
            PROTOCOL_AUTODETECT,
            T_RTU = RTU,
            UDP_PROTOCOL = T_ETHERNET,
            RTU_PROTOCOL = T_RTU,
            /// <summary>The drives' Ethernet protocol.</summary>
            RMP = T_ETHERNET,
            /// <summary>Modbus TCP over Ethernet, and Modbus RTU over a serial link.</summary>
            ModbusTcp = T_ETHERNET,
            ModbusRtu = T_RTU,
        }

        public T_PROTOCOL Value { get; set; }

        /// <summary>The COM port of a serial link; 0 for Ethernet.</summary>
        public int ComPort { get; set; }

        /// <summary>The baud rate of a serial link.</summary>
        public BaudRate.T_BAUD_RATE BaudRate { get; set; } = CommsServer.BaudRate.T_BAUD_RATE.BAUD_115200;

        /// <summary>Ethernet (the devices of the network stand-in, see StandInNetwork).</summary>
        public static Protocol EthernetProtocol() => new Protocol { Value = T_PROTOCOL.T_ETHERNET };

        /// <summary>Modbus RTU over the serial port at the baud rate.</summary>
        public static Protocol RTUProtocol(int comPort, BaudRate.T_BAUD_RATE baudRate) => new Protocol { Value = T_PROTOCOL.T_RTU, ComPort = comPort, BaudRate = baudRate };

        /// <summary>A serial link on COM 1 at 19200 Bd.</summary>
        public static Protocol DefaultRTUProtocol() => RTUProtocol(1, CommsServer.BaudRate.T_BAUD_RATE.BAUD_19200);

        public override bool Equals(object obj) => obj is Protocol other && other.Value == Value && other.ComPort == ComPort && other.BaudRate == BaudRate;

        public override int GetHashCode() => (int)Value ^ ComPort;

        public override string ToString() => Value.ToString();
    }
}

// Stand-in for the maker's comms server library: the baud rate of a serial link.
namespace FenveZa.CommsServer
{
    public class BaudRate
    {
        public enum T_BAUD_RATE
        {
            BAUD_19200,
            BAUD_38400,
            BAUD_57600,
            BAUD_115200,
        }
    }
}

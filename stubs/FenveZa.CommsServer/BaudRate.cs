// Stand-in for the maker's comms server library: the baud rate of a serial link.
namespace FenveZa.CommsServer
{
    public class BaudRate
    {
        public enum T_BAUD_RATE
        {
            BAUD_19200 = 19200,
            BAUD_38400 = 38400,
            BAUD_57600 = 57600,
            BAUD_115200 = 115200,
        }

        /// <summary>The rate in bits a second.</summary>
        public static int ToInt(T_BAUD_RATE baudRate) => (int)baudRate;

        /// <summary>The rate of the bits a second; one that is not a rate of a link throws.</summary>
        public static T_BAUD_RATE Convert(int baudRate) => System.Enum.IsDefined(typeof(T_BAUD_RATE), baudRate)
            ? (T_BAUD_RATE)baudRate : throw new System.ArgumentOutOfRangeException(nameof(baudRate), baudRate, "No baud rate of a serial link");
    }
}

// Stand-in for the maker's comms server library: the timeouts of the comms users (ms).
namespace FenveZa.CommsServer
{
    public class CommunicationsTimeouts
    {
        /// <summary>The timeouts a comms user starts with (all 0: the library's own).</summary>
        public static CommunicationsTimeouts Default => new CommunicationsTimeouts();

        public CommunicationsTimeouts()
        {
        }

        public CommunicationsTimeouts(CommunicationsTimeouts other)
        {
            DefaultTimeout = other.DefaultTimeout;
            IdentifyTimeout = other.IdentifyTimeout;
            FileCreateTimeout = other.FileCreateTimeout;
            FileWriteTimeout = other.FileWriteTimeout;
            FileReadTimeout = other.FileReadTimeout;
            FileDeleteTimeout = other.FileDeleteTimeout;
            FileCloseTimeout = other.FileCloseTimeout;
        }

        /// <summary>Adds the milliseconds to every timeout.</summary>
        public void ExtendTimeouts(int milliseconds)
        {
            DefaultTimeout += milliseconds;
            IdentifyTimeout += milliseconds;
            FileCreateTimeout += milliseconds;
            FileWriteTimeout += milliseconds;
            FileReadTimeout += milliseconds;
            FileDeleteTimeout += milliseconds;
            FileCloseTimeout += milliseconds;
        }

        public int DefaultTimeout { get; set; }

        public int IdentifyTimeout { get; set; }

        public int FileCreateTimeout { get; set; }

        public int FileWriteTimeout { get; set; }

        public int FileReadTimeout { get; set; }

        public int FileDeleteTimeout { get; set; }

        public int FileCloseTimeout { get; set; }
    }
}

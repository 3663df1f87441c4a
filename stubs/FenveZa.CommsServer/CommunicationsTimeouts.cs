// Stand-in for the maker's comms server library: the timeouts of the comms users (ms).
namespace FenveZa.CommsServer
{
    public class CommunicationsTimeouts
    {
        /// <summary>The timeouts a comms user starts with (all 0: the library's own).</summary>
        public static CommunicationsTimeouts Default => new CommunicationsTimeouts();

        public int DefaultTimeout { get; set; }

        public int IdentifyTimeout { get; set; }

        public int FileCreateTimeout { get; set; }

        public int FileWriteTimeout { get; set; }

        public int FileReadTimeout { get; set; }

        public int FileDeleteTimeout { get; set; }

        public int FileCloseTimeout { get; set; }
    }
}

// Stand-in for the maker's comms server library: the timeouts the user sets in the options (ms).
namespace FenveZa.CommsServer
{
    public static class ExternalTimeoutValues
    {
        public static int DriveConnectionTimeout { get; set; } = 5000;

        public static int IdentifyTimeout { get; set; } = 5000;

        public static int MciConnectionTimeout { get; set; } = 5000;

        public static int MciPostDownloadTimeout { get; set; } = 5000;

        /// <summary>Every timeout back to its default.</summary>
        public static void SetDefaultValues()
        {
            DriveConnectionTimeout = IdentifyTimeout = MciConnectionTimeout = MciPostDownloadTimeout = 5000;
        }
    }
}

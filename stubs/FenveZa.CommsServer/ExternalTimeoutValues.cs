// Stand-in for the maker's comms server library: the timeouts the user sets in the options (ms).
namespace FenveZa.CommsServer
{
    public static class ExternalTimeoutValues
    {
        public static int DriveConnectionTimeout { get; set; } = 5000;
    }
}

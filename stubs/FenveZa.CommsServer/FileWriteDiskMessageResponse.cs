// Stand-in for the maker's comms server library: a device's answer to a file written to it.
namespace FenveZa.CommsServer
{
    public class FileWriteDiskMessageResponse : ECMPUserResponse
    {
        public T_FILE_STATUS Status { get; set; }
    }
}

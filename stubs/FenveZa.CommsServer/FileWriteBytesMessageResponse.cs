// Stand-in for the maker's comms server library: a device's answer to bytes written to a file.
namespace FenveZa.CommsServer
{
    public class FileWriteBytesMessageResponse : ECMPUserResponse
    {
        public T_FILE_STATUS Status { get; set; }
    }
}

// Stand-in for the maker's comms server library: the content of a file read from a device's disk.
namespace FenveZa.CommsServer
{
    public class FileReadBytesMessageResponse : ECMPUserResponse
    {
        public T_FILE_STATUS Status { get; set; }

        public byte[] Bytes { get; set; }
    }
}

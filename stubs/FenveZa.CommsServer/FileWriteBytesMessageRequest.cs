// Stand-in for the maker's comms server library: writes bytes to a file of a device's disk.
namespace FenveZa.CommsServer
{
    public class FileWriteBytesMessageRequest : ECMPUserRequest
    {
        public byte[] Bytes { get; set; }

        public string TargetFileName { get; set; }
    }
}

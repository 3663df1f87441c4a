// Stand-in for the maker's comms server library: reads a file of a device's disk.
namespace FenveZa.CommsServer
{
    public class FileReadBytesMessageRequest : ECMPUserRequest
    {
        public string TargetFileName { get; set; }
    }
}

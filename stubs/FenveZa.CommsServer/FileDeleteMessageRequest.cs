// Stand-in for the maker's comms server library: a request to delete a file on a device.
namespace FenveZa.CommsServer
{
    public class FileDeleteMessageRequest : ECMPUserRequest
    {
        public string TargetFileName { get; set; }
    }
}

// Stand-in for the maker's comms server library: a device's answer to a file deletion.
namespace FenveZa.CommsServer
{
    public class FileDeleteMessageResponse : ECMPUserResponse
    {
        public T_FILE_STATUS Status { get; set; }
    }
}

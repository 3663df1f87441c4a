// Stand-in for the maker's comms server library: a device's answer to a file write.
namespace FenveZa.CommsServer
{
    public class FileWriteDiskMessageResponse
    {
        public T_FILE_STATUS Status { get; set; }
    }
}

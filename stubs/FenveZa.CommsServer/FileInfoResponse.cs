// Stand-in for the maker's comms server library: a device's answer to a file information request.
namespace FenveZa.CommsServer
{
    public class FileInfoResponse
    {
        public T_FILE_STATUS Status { get; set; }

        public FileAttribute[] FileAttributes { get; set; }
    }
}

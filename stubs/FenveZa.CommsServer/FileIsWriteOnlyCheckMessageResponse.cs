// Stand-in for the maker's comms server library: the answer whether a file on the device can only be written.
namespace FenveZa.CommsServer
{
    public class FileIsWriteOnlyCheckMessageResponse
    {
        public T_FILE_STATUS Status { get; set; }

        public bool FileIsWriteOnly { get; set; }
    }
}

// Stand-in for the maker's comms server library: asks whether a file on the device can only be written (not read back).
namespace FenveZa.CommsServer
{
    public class FileIsWriteOnlyCheckMessageRequest : ECMPUserRequest
    {
        public FileIsWriteOnlyCheckMessageRequest(string targetFileName)
        {
            TargetFileName = targetFileName;
        }

        public string TargetFileName { get; }
    }
}

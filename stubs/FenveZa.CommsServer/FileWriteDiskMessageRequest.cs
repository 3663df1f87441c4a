// Stand-in for the maker's comms server library: a request to write a local file to a folder on a device.
namespace FenveZa.CommsServer
{
    public class FileWriteDiskMessageRequest : ECMPUserRequest
    {
        public FileWriteDiskMessageRequest(string localPath, string devicePath, FileWriteOptions options)
        {
            LocalPath = localPath;
            DevicePath = devicePath;
            Options = options;
        }

        public string LocalPath { get; }

        public string DevicePath { get; }

        public FileWriteOptions Options { get; }
    }
}

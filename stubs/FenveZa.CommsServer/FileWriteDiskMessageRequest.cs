// Stand-in for the maker's comms server library: writes a file of this machine to a path on a device's disk.
namespace FenveZa.CommsServer
{
    public class FileWriteDiskMessageRequest : ECMPUserRequest
    {
        public FileWriteDiskMessageRequest(string sourceFile, string targetPath, FileWriteOptions options)
        {
            SourceFile = sourceFile;
            TargetPath = targetPath;
            Options = options;
        }

        public string SourceFile { get; }

        public string TargetPath { get; }

        /// <summary>The local file (as SourceFile).</summary>
        public string LocalPath => SourceFile;

        /// <summary>The path on the device (as TargetPath).</summary>
        public string DevicePath => TargetPath;

        public FileWriteOptions Options { get; }
    }
}

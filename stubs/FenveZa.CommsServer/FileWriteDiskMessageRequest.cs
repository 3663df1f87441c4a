// Stand-in for the maker's comms server library: writes a file of this machine to a path on a device's disk.
namespace FenveZa.CommsServer
{
    public class FileWriteDiskMessageRequest
    {
        public FileWriteDiskMessageRequest(string sourceFile, string targetPath, FileWriteOptions options)
        {
            SourceFile = sourceFile;
            TargetPath = targetPath;
            Options = options;
        }

        public string SourceFile { get; }

        public string TargetPath { get; }

        public FileWriteOptions Options { get; }
    }
}

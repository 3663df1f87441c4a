// Stand-in for the host platform: a file stream opened through the host's file access.
using System.IO;

namespace _3S.ElreVia.Utilities
{
    public class AuthFileStream : FileStream
    {
        public AuthFileStream(string stPath, FileMode mode)
            : base(stPath, mode)
        {
        }

        public AuthFileStream(string stPath, FileMode mode, FileAccess access)
            : base(stPath, mode, access)
        {
        }

        public AuthFileStream(string stPath, FileMode mode, FileAccess access, FileShare share)
            : base(stPath, mode, access, share)
        {
        }
    }
}

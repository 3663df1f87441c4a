// Stand-in for the host platform: a file stream opened with the user's rights.
using System.IO;

namespace _3S.ElreVia.Utilities
{
    public class AuthFileStream : FileStream
    {
        public AuthFileStream(string stPath, FileMode mode) : base(stPath, mode)
        {
        }
    }
}

// Stand-in for the host platform: file operations with the user's rights.
// Stand-in for the host platform: file access through the host, as System.IO.File does it.
using System.IO;

namespace _3S.ElreVia.Utilities
{
    public static class AuthFile
    {
        public static bool Exists(string stPath) => File.Exists(stPath);

        public static void Delete(string stPath) => File.Delete(stPath);

        public static AuthFileStream Open(string stPath, FileMode mode) => new AuthFileStream(stPath, mode);

        public static AuthFileStream Open(string stPath, FileMode mode, FileAccess access, FileShare share) => new AuthFileStream(stPath, mode, access, share);

        public static AuthFileStream Create(string stPath) => new AuthFileStream(stPath, FileMode.Create);
        public static AuthFileStream OpenRead(string stPath) => new AuthFileStream(stPath, FileMode.Open, FileAccess.Read);

        public static AuthFileStream OpenWrite(string stPath) => new AuthFileStream(stPath, FileMode.OpenOrCreate, FileAccess.Write);
    }
}

// Stand-in for the host platform: a project opened with the wrong password.

namespace _3S.ElreVia.ProjectArchive
{
    public class WrongEncryptionPasswordException : System.Exception
    {
        public WrongEncryptionPasswordException(string message) : base(message)
        {
        }
    }
}

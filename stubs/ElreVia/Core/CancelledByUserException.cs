// Stand-in for the host platform: an operation the user cancelled.

namespace _3S.ElreVia.Core
{
    public class CancelledByUserException : System.Exception
    {
        public CancelledByUserException(string message) : base(message)
        {
        }
    }
}

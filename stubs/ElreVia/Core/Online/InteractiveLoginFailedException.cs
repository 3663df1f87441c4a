// Stand-in for the host platform: a login to a device that failed.

namespace _3S.ElreVia.Core.Online
{
    public class InteractiveLoginFailedException : OnlineManagerException
    {
        public InteractiveLoginFailedException(string message, bool bRetryPossible) : base(message)
        {
            RetryPossible = bRetryPossible;
        }

        public bool RetryPossible { get; }
    }
}

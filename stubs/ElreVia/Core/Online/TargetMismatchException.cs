// Stand-in for the host platform: the connected device is not the one the device object describes.

namespace _3S.ElreVia.Core.Online
{
    public class TargetMismatchException : OnlineManagerException
    {
        public TargetMismatchException(string stMessage) : base(stMessage)
        {
        }

        /// <summary>Why the devices do not match.</summary>
        public enum MismatchReason
        {
            Other1,
        }
    }
}

// Stand-in for the host platform: an online event that its handlers may cancel.
using System;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs : EventArgs
    {
        public OnlineCancelEventArgs()
        {
        }

        public OnlineCancelEventArgs(Guid objectGuid)
        {
            ObjectGuid = objectGuid;
        }

        public Guid ObjectGuid { get; }

        /// <summary>A handler stops the operation; the host throws the exception given.</summary>
        public void Cancel(Exception reason)
        {
            CancelReason = reason ?? new CancelledByUserException();
        }

        /// <summary>Why a handler cancelled the operation; null while none did.</summary>
        public Exception CancelReason { get; private set; }
    }
}

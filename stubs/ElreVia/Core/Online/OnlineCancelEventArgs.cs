// Stand-in for the host platform: an online event that its handlers may cancel.
using System;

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

        /// <summary>The reason a handler cancelled the operation (null: not cancelled).</summary>
        public Exception CancelReason { get; private set; }

        /// <summary>The reason a handler cancelled the operation (null: not cancelled).</summary>
        public Exception Exception => CancelReason;

        public void Cancel(Exception reason) => CancelReason = reason ?? throw new ArgumentNullException(nameof(reason));
    }
}

// Stand-in for the host platform: an online event that its handlers may cancel.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs : EventArgs
    {
        public OnlineCancelEventArgs(Guid objectGuid)
        {
            ObjectGuid = objectGuid;
        }

        public Guid ObjectGuid { get; }
    }
}

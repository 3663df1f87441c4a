// Stand-in for the host platform: the event before a download of an application, which its handlers may cancel.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineCancelDownloadEventArgs : OnlineCancelEventArgs
    {
        public OnlineCancelDownloadEventArgs(Guid objectGuid, KindOfDownloadCommand kindOf) : base(objectGuid)
        {
            KindOf = kindOf;
        }

        public KindOfDownloadCommand KindOf { get; }
    }
}

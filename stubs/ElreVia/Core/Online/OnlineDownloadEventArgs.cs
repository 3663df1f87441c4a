// Stand-in for the host platform: an application was downloaded by the command given.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs : OnlineEventArgs
    {
        public OnlineDownloadEventArgs(Guid guidObject, KindOfDownloadCommand kindOfDownload) : base(guidObject)
        {
        }
    }
}

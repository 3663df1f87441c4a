// Stand-in for the host platform: a download event that tells whether the download failed.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs2 : OnlineEventArgs2
    {
        public OnlineDownloadEventArgs2(Guid guidObject, Exception downloadException) : base(guidObject, OnlineEventCause.Download, null)
        {
            DownloadException = downloadException;
        }

        public Exception DownloadException { get; }
    }
}

// Stand-in for the host platform: a file transfer to the device that reports its progress.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IFileDownload2 : IFileDownload
    {
        void GetProgress(IAsyncResult asyncResult, out DownloadProgress progress, out long lActual, out long lTotal);
    }
}

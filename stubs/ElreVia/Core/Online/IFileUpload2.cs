// Stand-in for the host platform: a file transfer from the device that reports its progress.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IFileUpload2 : IFileUpload
    {
        void GetProgress(IAsyncResult asyncResult, out UploadProgress progress, out long lActual, out long lTotal);
    }
}

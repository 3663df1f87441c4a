// Stand-in for the host platform: a file transfer to the device.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IFileDownload
    {
        IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object state);

        void EndDownload(IAsyncResult asyncResult);
    }
}

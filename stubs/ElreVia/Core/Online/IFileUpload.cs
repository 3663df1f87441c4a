// Stand-in for the host platform: a file transfer from the device.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IFileUpload
    {
        IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object state);

        void EndUpload(IAsyncResult asyncResult);
    }
}

// Stand-in for the host platform: the directory functions of a device's file system ("/" separates folders).
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IDirectoryFunctionService
    {
        IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object state, string stPath, bool bRecursive);

        IDirInfo[] EndGetDirectoryInfo(IAsyncResult asyncResult);

        void CancelGetDirectoryInfo(IAsyncResult asyncResult);

        void CreateDirectory(string stPath);
    }
}

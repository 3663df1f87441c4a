// Stand-in for the host platform: a sync-file provider that can hand out a file's content as a stream.
using System;
using System.IO;

namespace _3S.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider2 : ISyncOnlineFileProvider
    {
        Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag);

        bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange);
    }
}

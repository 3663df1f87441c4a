// Stand-in for the host platform: the sync-file manager that collects files for an offline transfer.

namespace _3S.ElreVia.Core.Online
{
    public interface ISyncOnlineFileManager2 : ISyncOnlineFileManager
    {
        System.Collections.Generic.IList<ISyncOnlineFile> GetSyncFileInformation(System.Guid deviceGuid, bool bOffline);
    }
}

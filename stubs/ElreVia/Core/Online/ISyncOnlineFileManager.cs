// Stand-in for the host platform: the manager of the files synchronised with a device on download.

namespace _3S.ElreVia.Core.Online
{
    public interface ISyncOnlineFileManager
    {
        /// <summary>The installed sync-file providers.</summary>
        System.Collections.Generic.IList<ISyncOnlineFileProvider> SyncOnlineFileProvider { get; }

        /// <summary>The files of every provider for the device.</summary>
        System.Collections.Generic.IList<ISyncOnlineFile> GetSyncFileInformation(System.Guid deviceGuid);
    }
}

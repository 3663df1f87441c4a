// Stand-in for the host platform: the manager of the files synchronised with a device on download.

namespace _3S.ElreVia.Core.Online
{
    public interface ISyncOnlineFileManager
    {
    }
}

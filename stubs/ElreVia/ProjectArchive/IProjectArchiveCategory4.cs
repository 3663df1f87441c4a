// Stand-in for the host platform: a category that extracts its items into chosen repositories.
using System.IO;

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory4 : IProjectArchiveCategory3
    {
        void ExtractArchiveItem(string stProjectPath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stItemId, Stream stream, IExtractProjectArchiveNotifyHandler2 notifyHandler);
    }
}

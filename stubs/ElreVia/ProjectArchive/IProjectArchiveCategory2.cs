// Stand-in for the host platform: a category that finishes its items into chosen repositories.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory2 : IProjectArchiveCategory
    {
        void FinishArchiveItems(string stProjectPath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] itemIds);
    }
}

// Stand-in for the host platform: a category that preselects items one by one.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory3 : IProjectArchiveCategory2
    {
        bool IsArchiveItemSelectedByDefault(string stItemId, bool bSaveArchive);
    }
}

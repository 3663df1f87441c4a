// Stand-in for the host platform: writes and extracts project archives.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveService5
    {
    }
}

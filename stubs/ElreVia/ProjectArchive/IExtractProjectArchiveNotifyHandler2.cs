// Stand-in for the host platform: the questions asked while a project archive is extracted.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IExtractProjectArchiveNotifyHandler2
    {
    }
}

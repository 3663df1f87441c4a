// Stand-in for the host platform: a category of content that a project archive can carry.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory
    {
    }
}

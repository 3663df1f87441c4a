// Stand-in for the host platform: an item of a project archive category.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveItem
    {
        IProjectArchiveCategory Category { get; }

        string Id { get; }
    }
}

// Stand-in for the host platform: one entry of a resulting list.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListModificationAssignmentBase
    {
    }
}

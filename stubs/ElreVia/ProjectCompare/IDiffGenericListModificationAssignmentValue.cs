// Stand-in for the host platform: an entry of a resulting list kept from the original list, as its content.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListModificationAssignmentValue : IDiffGenericListModificationAssignmentBase
    {
        object Value { get; }
    }
}

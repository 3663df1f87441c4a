// Stand-in for the host platform: an entry of a resulting list inserted from the other side, as its node.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListModificationAssignmentListMember : IDiffGenericListModificationAssignmentBase
    {
        IDiffGenericListMemberNode ListMember { get; }
    }
}

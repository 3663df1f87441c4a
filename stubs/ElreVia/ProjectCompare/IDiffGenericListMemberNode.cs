// Stand-in for the host platform: a member of a list node; the viewer numbers the members of both
// sides in their merged order.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListMemberNode : IDiffGenericNode
    {
        int VirtualIndex { get; set; }
    }
}

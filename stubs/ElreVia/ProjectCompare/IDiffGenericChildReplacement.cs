// Stand-in for the host platform: a child of a diff node replaced (null: deleted) when a difference is accepted.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericChildReplacement
    {
        int ChildIndex { get; }

        IDiffGenericNode Replacement { get; }
    }
}

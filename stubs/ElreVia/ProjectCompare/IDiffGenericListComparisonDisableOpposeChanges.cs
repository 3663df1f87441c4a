// Stand-in for the host platform: a list node whose list the diff viewer compares without pairing opposed changes
// (an insertion on one side and a deletion on the other) as one move; a marker.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListComparisonDisableOpposeChanges
    {
    }
}

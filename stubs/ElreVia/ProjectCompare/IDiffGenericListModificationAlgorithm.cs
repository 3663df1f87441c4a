// Stand-in for the host platform: works out the list that results from accepted insertions and deletions.
using System.Collections.Generic;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListModificationAlgorithm
    {
        void ExecuteListModifications(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode listNode,
            IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
    }
}

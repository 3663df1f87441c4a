// Stand-in for the host platform: the list that results from accepted insertions and deletions:
// the original members not deleted (as their content) and the inserted members (as their nodes),
// in their merged order (VirtualIndex).
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{86434326-e182-4aca-9153-be6473404a00}")]
    public class DiffGenericListModificationAlgorithm : IDiffGenericListModificationAlgorithm
    {
        public void ExecuteListModifications(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode listNode,
            IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            var deleted = new HashSet<IDiffGenericListMemberNode>(deletions);
            var kept = listNode.ChildNodes.OfType<IDiffGenericListMemberNode>().Where(m => !deleted.Contains(m))
                .Select(m => (Index: m.VirtualIndex, Entry: (IDiffGenericListModificationAssignmentBase)new Value(adapter.MapOriginalListMemberToContent(m))));
            var inserted = insertions.Select(m => (Index: m.VirtualIndex, Entry: (IDiffGenericListModificationAssignmentBase)new Member(m)));
            adapter.AssignListContent(kept.Concat(inserted).OrderBy(e => e.Index).Select(e => e.Entry).ToList());
        }

        private sealed class Value : IDiffGenericListModificationAssignmentValue
        {
            public Value(object value) => this.Content = value;

            public object Content { get; }

            object IDiffGenericListModificationAssignmentValue.Value => Content;
        }

        private sealed class Member : IDiffGenericListModificationAssignmentListMember
        {
            public Member(IDiffGenericListMemberNode member) => ListMember = member;

            public IDiffGenericListMemberNode ListMember { get; }
        }
    }
}

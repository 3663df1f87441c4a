// Stand-in for the host platform: the accepted differences of one compare. Applying them hands each
// list its accepted insertions and deletions, then copies each accepted value from the right node
// into the object through the left node.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4f50d56b-3093-4c7b-840b-5a0f4c5ac66e}")]
    public class DiffGenericModificationsTable : IDiffGenericModificationsTable
    {
        private readonly List<IDiffGenericNodePair> _values = new List<IDiffGenericNodePair>();
        private readonly List<(IDiffGenericListNode List, IDiffGenericListMemberNode Member, bool Insert)> _lists = new List<(IDiffGenericListNode, IDiffGenericListMemberNode, bool)>();

        public void AcceptValueModification(IDiffGenericNodePair selection) => _values.Add(selection);

        public void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode member) => _lists.Add((listNode, member, false));

        public void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode member) => _lists.Add((listNode, member, true));

        public bool IsDirty() => _values.Count > 0 || _lists.Count > 0;

        /// <summary>A list is rebuilt from the members read when the compare began, so the lists go first (an
        /// outer list before the lists in it, as they were accepted); then the values, the innermost first, so
        /// that a member's value comes after the changes within it (a tappet track's new ID takes its tappets).</summary>
        public void AssignModifications(IObject obj)
        {
            foreach (var group in _lists.GroupBy(m => m.List))
                group.Key.InsertAndDeleteFromList(obj, group.Where(m => m.Insert).Select(m => m.Member).ToList(), group.Where(m => !m.Insert).Select(m => m.Member).ToList());
            foreach (IDiffGenericNodePair pair in _values.OrderByDescending(Depth))
                ((IDiffGenericNodeWithSimpleValue)pair.Left).AssignValue(obj, ((IDiffGenericNodeWithSimpleValue)pair.Right).Value);
            _values.Clear();
            _lists.Clear();
        }

        private static int Depth(IDiffGenericNodePair pair) => pair is DiffGenericNodePair p && p.Parent != null ? 1 + Depth(p.Parent) : 0;
    }
}

// Stand-in for the host platform: a node whose children are a list that members can be inserted into or deleted from.
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListNode : IDiffGenericNode
    {
        void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
    }
}

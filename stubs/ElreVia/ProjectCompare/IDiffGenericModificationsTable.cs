// Stand-in for the host platform: collects accepted differences and applies them to the object being modified.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericModificationsTable
    {
        void AcceptValueModification(IDiffGenericNodePair selection);

        void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode member);

        void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode member);

        bool IsDirty();

        void AssignModifications(IObject obj);
    }
}

// Stand-in for the host platform: writes a resulting list into the object being modified.
using System.Collections.Generic;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericListModificationAdapter
    {
        object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember);

        void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList);
    }
}

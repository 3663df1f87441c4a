// Stand-in for the host platform: the refactoring "rename object" (a POU, GVL, device …): its old and new name.
using System;
using _3S.ElreVia.Refactoring;

namespace _3S.ElreVia.Host
{
    public class RenameObjectOperation : IRefactoringRenameLanguageModelProvidingObjectOperation
    {
        public RenameObjectOperation(Guid objectGuid, string stOldName, string stNewName)
        {
            ObjectGuid = objectGuid;
            OldName = stOldName;
            NewName = stNewName;
        }

        public Guid ObjectGuid { get; }

        public string OldName { get; }

        public string NewName { get; }
    }
}

// Stand-in for the host platform: the refactoring "rename POU/data type".
using _3S.ElreVia.Refactoring;

namespace _3S.ElreVia.Host
{
    public class RenameSignatureOperation : IRefactoringRenameSignatureOperation
    {
        public RenameSignatureOperation(string stOldName, string stNewName)
        {
            OldName = stOldName;
            NewName = stNewName;
        }

        public string OldName { get; }

        public string NewName { get; }
    }
}

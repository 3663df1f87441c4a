// Stand-in for the host platform: the refactoring "rename variable".
using _3S.ElreVia.Refactoring;

namespace _3S.ElreVia.Host
{
    public class RenameVariableOperation : IRefactoringRenameVariableOperation
    {
        public RenameVariableOperation(string stOldName, string stNewName)
        {
            OldName = stOldName;
            NewName = stNewName;
        }

        public string OldName { get; }

        public string NewName { get; }
    }
}

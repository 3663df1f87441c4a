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

        /// <summary>The signature whose variable is renamed; null where the operation names none.</summary>
        public _3S.ElreVia.Core.LanguageModel.ISignature Signature { get; set; }

        /// <summary>The object whose variable is renamed (Guid.Empty: where the operation names none).</summary>
        public System.Guid ObjectGuid { get; set; }
    }
}

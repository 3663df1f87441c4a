// Stand-in for the host platform: a refactoring operation (RenameVariableOperation).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRenameVariableOperation : IRefactoringRenameOperation
    {
        /// <summary>The signature (POU, GVL) whose variable is renamed.</summary>
        _3S.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}

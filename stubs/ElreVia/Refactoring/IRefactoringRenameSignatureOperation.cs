// Stand-in for the host platform: a refactoring operation (RenameSignatureOperation).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRenameSignatureOperation : IRefactoringRenameOperation
    {
    }
}

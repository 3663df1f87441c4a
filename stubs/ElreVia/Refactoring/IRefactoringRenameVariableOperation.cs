// Stand-in for the host platform: a refactoring operation (RenameVariableOperation).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRenameVariableOperation : IRefactoringRenameOperation
    {
    }
}

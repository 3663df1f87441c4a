// Stand-in for the host platform: renames a variable.
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRenameVariableOperation : IRefactoringRenameOperation
    {
    }
}

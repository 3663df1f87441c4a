// Stand-in for the host platform: a refactoring that renames an identifier.
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRenameOperation : IRefactoringOperation
    {
        string OldName { get; }

        string NewName { get; }
    }
}

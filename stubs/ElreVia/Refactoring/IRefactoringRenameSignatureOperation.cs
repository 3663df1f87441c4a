// Stand-in for the host platform: renames a POU or data type (a signature).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRenameSignatureOperation : IRefactoringRenameOperation
    {
    }
}

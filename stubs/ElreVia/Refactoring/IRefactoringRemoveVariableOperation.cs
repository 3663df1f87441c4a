// Stand-in for the host platform: removes a variable.
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRemoveVariableOperation : IRefactoringOperation
    {
    }
}

// Stand-in for the host platform: a refactoring operation (RemoveVariableOperation).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRemoveVariableOperation : IRefactoringOperation
    {
    }
}

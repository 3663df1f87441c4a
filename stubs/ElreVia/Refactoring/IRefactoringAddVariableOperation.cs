// Stand-in for the host platform: a refactoring operation (AddVariableOperation).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringAddVariableOperation : IRefactoringOperation
    {
    }
}

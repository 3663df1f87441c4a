// Stand-in for the host platform: a refactoring operation (ReorderVariablesOperation).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringReorderVariablesOperation : IRefactoringOperation
    {
    }
}

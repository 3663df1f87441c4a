// Stand-in for the host platform: one refactoring operation.
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringOperation
    {
    }
}

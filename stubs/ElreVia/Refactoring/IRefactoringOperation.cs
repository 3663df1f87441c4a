// Stand-in for the host platform: one refactoring the user asked for (rename, remove …).
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringOperation
    {
    }
}

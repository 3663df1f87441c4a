// Stand-in for the host platform: the refactoring service.
namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringService
    {
        object Helper { get; }

        IRefactoringFactories Factories { get; }
    }
}

// Stand-in for the host platform: a component that adds the operations that follow from a refactoring.
namespace _3S.ElreVia.Refactoring
{
    public interface IProvideDependentRefactorings
    {
        void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args);
    }
}

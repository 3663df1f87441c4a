// Stand-in for the host platform: a visualization check that is told when the checks of one visualization are done and
// when the last check of the run is done.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualConstraintCheckerUpdateObject2
    {
        void CheckOfSingleVisualObjectCompleted();

        void UpdateObjectAfterLastCheck();
    }
}

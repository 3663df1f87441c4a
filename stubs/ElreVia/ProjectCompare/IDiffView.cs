// Stand-in for the host platform: the view that compares two projects.

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffView : _3S.ElreVia.Core.Views.IView
    {
        /// <summary>A side of the comparison: the project and its label.</summary>
        object CreateCompareProject(int nProjectHandle, string stLabel, bool bReadOnly, bool bTemporary);

        void DisplayTwoProjects(object left, object right, bool bOnlyDifferences, bool bIgnoreComments, bool bIgnoreWhitespace);
    }
}

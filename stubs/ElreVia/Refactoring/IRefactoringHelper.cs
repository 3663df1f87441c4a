// Stand-in for the host platform: what the refactoring service does for a refactoring's performers.
using _3S.ElreVia.TextDocument;

namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringHelper
    {
        /// <summary>Applies the renames of the cross references to the text (read from source, written to target); true when anything changed.</summary>
        bool PerformRenameInText(ICrossRefCollection crossReferences, ITextDocument source, ITextDocument target);
    }
}

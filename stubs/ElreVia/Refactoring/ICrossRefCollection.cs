// Stand-in for the host platform: the cross references of one object that a refactoring touches,
// each with the operation to apply there.
using System.Collections.Generic;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Refactoring
{
    public interface ICrossRefCollection : IEnumerable<ICrossReferenceNode>
    {
        IRefactoringOperation this[ICrossReferenceNode node] { get; }

        /// <summary>The references grouped by their editor position.</summary>
        IDictionary<long, ICrossRefCollection> SplitByPositionId();
    }
}

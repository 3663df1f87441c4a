// Stand-in for the host platform: the cross references of an object, each with the refactoring operation to apply there.
using System.Collections.Generic;
using _3S.ElreVia.Refactoring;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface ICrossRefCollection : IEnumerable<ICrossReferenceNode>
    {
        IRefactoringOperation this[ICrossReferenceNode node] { get; }

        /// <summary>The references grouped by their editor position.</summary>
        IDictionary<long, ICrossRefCollection> SplitByPositionId();
    }
}

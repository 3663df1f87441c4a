// Stand-in for the host platform: helps objects carry out refactoring operations.
using System;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringHelper3 : IRefactoringHelper
    {
        ICrossRefCollection CreateCrossRefCollection(ICrossReferenceNode[] nodes, IRefactoringOperation operation);

        /// <summary>Applies the operation to the references of the text at the position; true when the text changed.</summary>
        bool PerformStandardOperationForTextSnippet(RefactoringExecutionPerformerEventArgs e, ICrossRefCollection crossReferences, Guid objectGuid, long nPosition, ref string stText);
    }
}

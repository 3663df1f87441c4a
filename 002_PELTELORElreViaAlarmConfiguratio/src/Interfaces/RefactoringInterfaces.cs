using System;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    /// <summary>An element of an alarm group that renames the references in its texts.</summary>
    public interface ISupportsRefactoringRenameOperation
    {
        bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node);

        /// <summary>Renames in the text of the table column.</summary>
        bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol);
    }

    /// <summary>An element of an alarm group that removes references from its texts.</summary>
    public interface ISupportsRefactoringRemoveOperation
    {
        bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject);
    }

    /// <summary>An element of an alarm group that applies other refactoring operations to its texts.</summary>
    public interface ISupportsGenericRefactoringOperation
    {
        bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node);
    }
}

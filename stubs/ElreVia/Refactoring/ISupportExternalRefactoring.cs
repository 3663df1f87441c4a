// Stand-in for the host platform: a plug-in's component that applies refactorings to the objects
// whose content the compiler's cross references do not edit themselves.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Refactoring
{
    public interface ISupportExternalRefactoring
    {
        bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes);

        /// <summary>True if the object was changed.</summary>
        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences);
    }
}

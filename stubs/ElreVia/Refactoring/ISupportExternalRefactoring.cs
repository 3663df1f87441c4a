// Stand-in for the host platform: a component that carries out refactoring operations on objects of other plug-ins.
using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Refactoring
{
    public interface ISupportExternalRefactoring
    {
        bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes);

        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences);
    }
}

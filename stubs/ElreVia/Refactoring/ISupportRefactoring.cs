// Stand-in for the host platform: an object that applies refactoring operations to its own texts.
using System;

namespace _3S.ElreVia.Refactoring
{
    public interface ISupportRefactoring
    {
        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences);

        bool Supports(Type operation);
    }
}

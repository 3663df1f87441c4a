// Stand-in for the host platform: what the refactoring service hands each performer.
using System;

namespace _3S.ElreVia.Refactoring
{
    public class RefactoringExecutionPerformerEventArgs : EventArgs
    {
        public RefactoringExecutionPerformerEventArgs(IRefactoringOperation operation)
        {
            Operation = operation;
        }

        public IRefactoringOperation Operation { get; }
    }
}

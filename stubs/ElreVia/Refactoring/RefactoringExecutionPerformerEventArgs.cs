// Stand-in for the host platform: the refactoring operation being carried out.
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

// Stand-in for the host platform: the operations of a refactoring, to which dependent ones are added.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.Refactoring
{
    public class RefactoringCollectDependingRefactoringsEventArgs : EventArgs
    {
        private readonly List<IRefactoringOperation> _operations;

        public RefactoringCollectDependingRefactoringsEventArgs(IEnumerable<IRefactoringOperation> operations)
        {
            _operations = new List<IRefactoringOperation>(operations);
        }

        /// <summary>The operations of the refactoring so far.</summary>
        public IEnumerable<IRefactoringOperation> Operation => _operations;

        public void AddOperation(IRefactoringOperation operation) => _operations.Add(operation);
    }
}

// Stand-in for the host platform: makes refactoring operations for other plug-ins.
using System;

namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringFactories
    {
        /// <summary>Renames the variable of the object's signature (e.g. of a GVL); the category names who asks.</summary>
        IRefactoringRenameVariableOperation CreateRenameVariableOperation(Guid objectGuid, string stOldName, string stCategory, string stNewName);
    }
}

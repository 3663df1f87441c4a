// Stand-in for the host platform: a refactoring operation that renames an object (a POU, GVL, device …).
using System;

namespace _3S.ElreVia.Refactoring
{
    public interface IRefactoringRenameLanguageModelProvidingObjectOperation : IRefactoringRenameOperation
    {
        Guid ObjectGuid { get; }
    }
}

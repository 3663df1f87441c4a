// Stand-in for the host platform: the refactoring "remove variable".
using _3S.ElreVia.Refactoring;

namespace _3S.ElreVia.Host
{
    public class RemoveVariableOperation : IRefactoringRemoveVariableOperation
    {
        public RemoveVariableOperation(string stName)
        {
            Name = stName;
        }

        public string Name { get; }
    }
}

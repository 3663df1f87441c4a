// Stand-in for the host platform: a test context with global variables.

namespace _3S.ElreVia.TestManager.Execution
{
    public interface IExecutionContext2 : IExecutionContext
    {
        IGlobalVariables GlobalVariables { get; }
    }
}

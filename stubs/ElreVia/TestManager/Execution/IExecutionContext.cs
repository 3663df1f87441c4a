// Stand-in for the host platform: the context a test runs in.

namespace _3S.ElreVia.TestManager.Execution
{
    public interface IExecutionContext
    {
    }
}

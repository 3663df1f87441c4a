// Stand-in for the host platform: the test manager's runner of a test script.

namespace _3S.ElreVia.TestManager.Execution
{
    public interface IScriptRunner
    {
        bool Canceled { get; }
    }
}

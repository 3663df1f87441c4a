// Stand-in for the host platform: what a test case gets from the test manager while it runs.

namespace _3S.ElreVia.TestManager.AutomationPlatform
{
    public interface IAutomationPlatformTestContext
    {
        Execution.IExecutionContext ExecutionContext { get; }

        Execution.IScriptRunner ScriptRunner { get; }
    }
}

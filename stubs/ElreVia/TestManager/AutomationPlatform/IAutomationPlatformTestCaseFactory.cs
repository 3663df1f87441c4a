// Stand-in for the host platform: a factory of test cases for the host's test manager.

namespace _3S.ElreVia.TestManager.AutomationPlatform
{
    public interface IAutomationPlatformTestCaseFactory
    {
    }
}

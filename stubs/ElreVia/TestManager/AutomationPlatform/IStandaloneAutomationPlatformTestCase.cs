// Stand-in for the host platform: a test case that runs without a test script.

namespace _3S.ElreVia.TestManager.AutomationPlatform
{
    public interface IStandaloneAutomationPlatformTestCase : IAutomationPlatformTestCase
    {
    }
}

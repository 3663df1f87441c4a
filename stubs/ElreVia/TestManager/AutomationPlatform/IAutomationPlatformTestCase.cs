// Stand-in for the host platform: a test case of the host's test manager.

namespace _3S.ElreVia.TestManager.AutomationPlatform
{
    public interface IAutomationPlatformTestCase
    {
    }
}

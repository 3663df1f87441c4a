// Stand-in for the host platform: how the test manager counts a failed test case.

namespace _3S.ElreVia.TestManager.Execution
{
    public enum FailureMode
    {
        Fail
    }
}

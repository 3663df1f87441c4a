// Stand-in for the host platform: a test case failed, and how the test manager counts it.

namespace _3S.ElreVia.TestManager.Execution
{
    public class TestCaseFailedException : System.Exception
    {
        public TestCaseFailedException(FailureMode mode, string message) : base(message)
        {
            Mode = mode;
        }

        public FailureMode Mode { get; }
    }
}

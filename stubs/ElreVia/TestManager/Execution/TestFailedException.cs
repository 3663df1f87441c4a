// Stand-in for the host platform: a test case of the test manager failed.

namespace _3S.ElreVia.TestManager.Execution
{
    public class TestFailedException : System.Exception
    {
        public TestFailedException(string message) : base(message) { }
    }
}

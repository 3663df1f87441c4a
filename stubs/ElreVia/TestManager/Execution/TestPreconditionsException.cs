// Stand-in for the host platform: what a test case needs before it runs is not there.

namespace _3S.ElreVia.TestManager.Execution
{
    public class TestPreconditionsException : System.Exception
    {
        public TestPreconditionsException(string message) : base(message) { }
    }
}

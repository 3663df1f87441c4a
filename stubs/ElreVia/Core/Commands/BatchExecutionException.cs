// Stand-in for the host platform: a batch command that was called wrongly.

namespace _3S.ElreVia.Core.Commands
{
    public class BatchExecutionException : System.Exception
    {
        public BatchExecutionException(string[] batchCommand, string message) : base(string.Join(" ", batchCommand ?? new string[0]) + ": " + message)
        {
            BatchCommand = batchCommand;
        }

        public string[] BatchCommand { get; }
    }
}

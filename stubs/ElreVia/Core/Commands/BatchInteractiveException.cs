// Stand-in for the host platform: a batch command needs the user interface, which is not there.
using System;

namespace _3S.ElreVia.Core.Commands
{
    public class BatchInteractiveException : InvalidOperationException
    {
        public BatchInteractiveException(string[] batchCommand)
            : base($"{string.Join(" ", batchCommand ?? new string[0])}: needs the user interface.")
        {
        }
    }
}

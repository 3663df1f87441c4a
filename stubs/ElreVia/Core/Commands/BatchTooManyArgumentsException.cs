// Stand-in for the host platform: thrown when a command gets more batch arguments than it takes.
using System;

namespace _3S.ElreVia.Core.Commands
{
    public class BatchTooManyArgumentsException : ArgumentException
    {
        public BatchTooManyArgumentsException(string[] batchCommand, int nGiven, int nMaximum)
            : base(string.Format("Too many arguments for command '{0}': {1} given, at most {2}.", batchCommand == null ? "" : string.Join(" ", batchCommand), nGiven, nMaximum))
        {
        }
    }
}

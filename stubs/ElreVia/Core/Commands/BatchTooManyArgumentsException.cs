// Stand-in for the host platform: a batch command was given more arguments than it takes.
using System;

namespace _3S.ElreVia.Core.Commands
{
    public class BatchTooManyArgumentsException : ArgumentException
    {
        public BatchTooManyArgumentsException(string[] batchCommand, int nGiven, int nRequired)
            : base($"{string.Join(" ", batchCommand ?? new string[0])}: {nGiven} arguments given, {nRequired} required.")
        {
        }
    }
}

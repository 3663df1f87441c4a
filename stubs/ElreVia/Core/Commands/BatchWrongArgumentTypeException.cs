// Stand-in for the host platform: a batch command was given an argument of the wrong form.
using System;

namespace _3S.ElreVia.Core.Commands
{
    public class BatchWrongArgumentTypeException : ArgumentException
    {
        public BatchWrongArgumentTypeException(string[] batchCommand, int nArgument, string stExpected)
            : base($"{string.Join(" ", batchCommand ?? new string[0])}: argument {nArgument} must be {stExpected}.")
        {
        }
    }
}

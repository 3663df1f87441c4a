// Stand-in for the host platform: a variable reference cannot be watched.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public class InvalidVarRefException : Exception
    {
        public InvalidVarRefException(string message)
            : base(message)
        {
        }
    }
}

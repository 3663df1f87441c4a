// Stand-in for the host platform: the code generation of an application failed.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public class GenerateCodeFailedException : Exception
    {
        public GenerateCodeFailedException(string stMessage)
            : base(stMessage)
        {
        }
    }
}

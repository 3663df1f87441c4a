// Stand-in for the host platform: what is compiled, after the compile.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public class AfterCompileEventArgs : CompileEventArgs
    {
        public AfterCompileEventArgs(Guid applicationGuid)
            : base(applicationGuid)
        {
        }
    }
}

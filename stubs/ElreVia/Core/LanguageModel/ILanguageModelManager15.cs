// Stand-in for the host platform: one version of the LanguageModelManager interface.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager15 : ILanguageModelManager12
    {
        /// <summary>Raised after the code of an application was generated.</summary>
        event CompileEventHandler AfterGenerateCode;
    }
}

// Stand-in for the host platform: the language model's lookups for the editors, on the precompiled code.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPreCompileSmartCodingService
    {
        /// <summary>The expression of the kind at the source position, or null; signature: the POU it is in.</summary>
        IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out ISignature signature);
    }
}

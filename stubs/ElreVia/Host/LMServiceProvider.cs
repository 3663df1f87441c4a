// Stand-in for the host platform: the language model's services. The lookup at a source position
// finds the statement that starts on the line of a stand-in POU (StPou); the stand-in's POUs have
// no signatures.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3B0E5C61-7A2D-4E8F-9C14-5D6E7F801A92}")]
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ILMServiceProvider")]
    public class LMServiceProvider : ILMServiceProvider, IPreCompileSmartCodingService, ILanguageModelConfigurationService
    {
        public IPreCompileSmartCodingService PreCompileSmartCodingService => this;

        public ILanguageModelConfigurationService ConfigurationService => this;

        public ICompileOptions CompileOptions { get; } = new CompileOptions();

        public IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out ISignature signature)
        {
            signature = null;
            return position is StPou.SourcePosition line ? line.Pou.FindStatement(line.Line) : null;
        }
    }
}

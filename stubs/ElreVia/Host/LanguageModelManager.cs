// Stand-in for the host platform: the language-model manager.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{D00C3F75-84E0-4760-A91D-0DBBA4D2C128}")]
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class LanguageModelManager : ILanguageModelManager30
    {
        // Not joined yet: no job runs through the scanner, parser or compiler.
        public IScanner CreateScanner(string stText, bool bIncludeComments, bool bIncludeWhitespace, bool bIncludePragmas, bool bStrict) => throw new NotImplementedException();

        public IParser CreateParser(IScanner scanner) => throw new NotImplementedException();

        public ICompileContext GetCompileContext(Guid applicationGuid) => throw new NotImplementedException();

        public bool IsUpToDate(Guid applicationGuid, out bool bOnlyCodeGenerationNeeded) => throw new NotImplementedException();

        public IVarRef GetVarReference(Guid applicationGuid, string stExpression) => throw new NotImplementedException();

        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext context) => throw new NotImplementedException();
    }
}

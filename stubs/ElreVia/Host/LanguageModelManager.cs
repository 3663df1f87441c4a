// Stand-in for the host platform: the language-model manager. PutLanguageModel takes the
// provider's model at once and keeps the last one of each provider; Compile raises BeforeCompile
// for an application, as the host does before it builds. Scanner and parser are the plain ones
// of Scanner and Parser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{D00C3F75-84E0-4760-A91D-0DBBA4D2C128}")]
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class LanguageModelManager : ILanguageModelManager30
    {
        private readonly Dictionary<ILanguageModelProvider, string> _models = new Dictionary<ILanguageModelProvider, string>();

        public event SignatureChangedEventHandler SignatureChanged;

        public event EventHandler<CompileEventArgs> BeforeCompile;

        /// <summary>The models put, in the order of their providers' first put.</summary>
        public IEnumerable<KeyValuePair<ILanguageModelProvider, string>> PutModels => _models;

        public void PutLanguageModel(ILanguageModelProvider provider, bool bLog)
        {
            _models[provider] = GetModel(provider);
        }

        /// <summary>The provider's language model, with each referenced code table put in its body.</summary>
        public static string GetModel(ILanguageModelProvider provider)
        {
            if (!(provider is ILanguageModelProvider2 provider2))
                return provider.GetLanguageModel();
            string model = provider2.GetLanguageModel2(out List<List<string>> codeTables);
            if (model == null || codeTables == null)
                return model;
            for (int i = codeTables.Count - 1; i >= 0; i--)
                model = model.Replace("<body string-table-reference=\"" + i + "\" />", "<body>" + string.Join(string.Empty, codeTables[i]) + "</body>");
            return model;
        }

        public IConverterToIEC GetConverterToIEC(bool bPlcFloat, bool bWithoutTypePrefix, DisplayMode displayMode) => new ConverterToIEC(bWithoutTypePrefix);

        public IConverterFromIEC GetConverterFromIEC() => new ConverterFromIEC();

        public void Compile(Guid applicationGuid) => BeforeCompile?.Invoke(this, new CompileEventArgs(applicationGuid));

        public void RaiseSignatureChanged(SignatureChangedEventArgs e) => SignatureChanged?.Invoke(this, e);

        // Not joined yet: no job runs through the scanner, parser or compiler.
        public IScanner CreateScanner(string stText, bool bIncludeComments, bool bIncludeWhitespace, bool bIncludePragmas, bool bStrict) => new Scanner(stText);

        public IParser CreateParser(IScanner scanner) => new Parser((Scanner)scanner);

        public ICompileContext GetCompileContext(Guid applicationGuid) => throw new NotImplementedException();

        public bool IsUpToDate(Guid applicationGuid, out bool bOnlyCodeGenerationNeeded) => throw new NotImplementedException();

        public IVarRef GetVarReference(Guid applicationGuid, string stExpression) => throw new NotImplementedException();

        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext context) => throw new NotImplementedException();
        public bool PrecompileChecksInNoUIMode { get; private set; }

        public void EnablePrecompileChecksInNoUIMode() => PrecompileChecksInNoUIMode = true;

        /// <summary>No application has been compiled for a download under the stand-in: the ids stay as given.</summary>
        public void GetDownloadIds(Guid applicationGuid, ref Guid codeId, ref Guid dataId)
        {
        }

        // Not joined yet: no job generates code for a download.
        public bool GenerateCode(Guid applicationGuid, bool forceGeneration, bool ignoreChecksumForDownload) => throw new NotImplementedException();

        public void UpdateDownloadContext(Guid applicationGuid) => throw new NotImplementedException();
    }
}

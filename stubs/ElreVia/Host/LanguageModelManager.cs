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

        /// <summary>Up to date: the code generated last is what the application's objects give now.</summary>
        public bool IsUpToDate(Guid applicationGuid, out bool bOnlyCodeGenerationNeeded)
        {
            bOnlyCodeGenerationNeeded = false;
            return _generated.TryGetValue(applicationGuid, out Generated generated) && generated.Code == CurrentCode(applicationGuid, out _);
        }

        public IVarRef GetVarReference(Guid applicationGuid, string stExpression) => throw new NotImplementedException();

        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext context) => throw new NotImplementedException();
        public bool PrecompileChecksInNoUIMode { get; private set; }

        public void EnablePrecompileChecksInNoUIMode() => PrecompileChecksInNoUIMode = true;

        private sealed class Generated
        {
            public string Code;
            public Guid CodeId, DataId;
        }

        private readonly Dictionary<Guid, Generated> _generated = new Dictionary<Guid, Generated>();

        private readonly Dictionary<Guid, Generated> _downloads = new Dictionary<Guid, Generated>();

        /// <summary>The ids of the code that UpdateDownloadContext took last; they stay as given for an application never downloaded.</summary>
        public void GetDownloadIds(Guid applicationGuid, ref Guid codeId, ref Guid dataId)
        {
            if (!_downloads.TryGetValue(applicationGuid, out Generated download))
                return;
            codeId = download.CodeId;
            dataId = download.DataId;
        }

        /// <summary>As a build does: BeforeCompile, then the language models of the application's providers
        /// make its code; the code id is the hash of the code, the data id the hash of the objects' layout.</summary>
        public bool GenerateCode(Guid applicationGuid, bool forceGeneration, bool ignoreChecksumForDownload)
        {
            Compile(applicationGuid);
            string code = CurrentCode(applicationGuid, out string layout);
            _generated[applicationGuid] = new Generated { Code = code, CodeId = IdOf(code), DataId = IdOf(layout) };
            return true;
        }

        public void UpdateDownloadContext(Guid applicationGuid)
        {
            if (_generated.TryGetValue(applicationGuid, out Generated generated))
                _downloads[applicationGuid] = generated;
        }

        /// <summary>The code generated last for the application (null: none).</summary>
        public byte[] GetGeneratedCode(Guid applicationGuid) =>
            _generated.TryGetValue(applicationGuid, out Generated generated) ? System.Text.Encoding.UTF8.GetBytes(generated.Code) : null;

        private static string CurrentCode(Guid applicationGuid, out string layout)
        {
            var code = new System.Text.StringBuilder();
            var objects = new System.Text.StringBuilder();
            foreach (_3S.ElreVia.Core.IProject project in _3S.ElreVia.Core.SystemInstances.Engine.Projects.Projects)
            {
                if (!_3S.ElreVia.Core.SystemInstances.ObjectMgr.ExistsObject(project.Handle, applicationGuid))
                    continue;
                foreach (_3S.ElreVia.Core.Objects.IObject obj in new ObjectManagerUtilities().GetAllObjects(project.Handle, typeof(ILanguageModelProvider), applicationGuid))
                {
                    code.AppendLine(GetModel((ILanguageModelProvider)obj));
                    objects.AppendLine(obj.MetaObject.ObjectGuid + " " + obj.MetaObject.Name);
                }
            }
            layout = objects.ToString();
            return code.ToString();
        }

        private static Guid IdOf(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)));
        }
    }
}

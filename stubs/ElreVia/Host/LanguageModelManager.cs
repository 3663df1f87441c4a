// Stand-in for the host platform: the language-model manager. PutLanguageModel takes the
// provider's model at once and keeps the last one of each provider; Compile raises BeforeCompile
// for an application, as the host does before it builds (the messages its handlers add are build
// messages), and AfterCompile. The compile information
// of an application (CompileContext) holds the POUs compiled for it (AddCompiledPou); variable
// references name its variables and the runtime's task information; ClearAll drops it all.
// Scanner and parser are the plain ones of Scanner and Parser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{D00C3F75-84E0-4760-A91D-0DBBA4D2C128}")]
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class LanguageModelManager : ILanguageModelManager30
    {
        private readonly Dictionary<ILanguageModelProvider, string> _models = new Dictionary<ILanguageModelProvider, string>();

        public event SignatureChangedEventHandler SignatureChanged;

        public event CompileEventHandler BeforeCompile;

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

        /// <summary>The stand-in's source positions are lines of POUs compiled from their text: the statement that starts there.</summary>
        public IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext context)
        {
            context = null;
            return position is StPou.SourcePosition line ? line.Pou.FindStatement(line.Line) : null;
        }

        public void Compile(Guid applicationGuid)
        {
            var before = new BeforeCompileEventArgs(applicationGuid);
            BeforeCompile?.Invoke(this, before);
            foreach (Core.Messages.IMessage message in before.Messages)
                SystemInstances.MessageStorage?.AddMessage(new CompilerMessageCategory(), message);
            AfterCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
        }

        public void RaiseSignatureChanged(SignatureChangedEventArgs e) => SignatureChanged?.Invoke(this, e);

        // The immediate window (056) runs its commands through the scanner and parser.
        public IScanner CreateScanner(string stText, bool bIncludeComments, bool bIncludeWhitespace, bool bIncludePragmas, bool bStrict) => new Scanner(stText);

        public IParser CreateParser(IScanner scanner) => new Parser((Scanner)scanner);

        /// <summary>The application's compile information; null before anything was compiled for it.</summary>
        public ICompileContext GetCompileContext(Guid applicationGuid) => _contexts.TryGetValue(applicationGuid, out CompileContext context) ? context : null;

        /// <summary>An application is up to date while its compile information is (see ForceRebuildAll) and the
        /// code generated last is what the application's objects give now; one with neither is not.</summary>
        public bool IsUpToDate(Guid applicationGuid, out bool bOnlyCodeGenerationNeeded)
        {
            bOnlyCodeGenerationNeeded = false;
            bool bContext = _contexts.TryGetValue(applicationGuid, out CompileContext context);
            bool bGenerated = _generated.TryGetValue(applicationGuid, out Generated generated);
            if (!bContext && !bGenerated)
                return false;
            return (!bContext || context.IsUpToDate(out bOnlyCodeGenerationNeeded))
                && (!bGenerated || generated.Code == CurrentCode(applicationGuid, out _));
        }

        /// <summary>As the build's code generation does: BeforeCompile, AfterCompile and AfterGenerateCode are
        /// raised. The stand-in's compiler keeps the code of the POUs compiled for the application (the runner's
        /// compile verb), and the code the language models of the application's providers make (its code id the
        /// hash of the code, its data id the hash of the objects' layout); both are then up to date.</summary>
        public bool GenerateCode(Guid applicationGuid, bool bOnlyIfNotUpToDate, bool bShowErrors)
        {
            if (bOnlyIfNotUpToDate && IsUpToDate(applicationGuid, out bool _))
                return true;
            Compile(applicationGuid);
            string code = CurrentCode(applicationGuid, out string layout);
            _generated[applicationGuid] = new Generated { Code = code, CodeId = IdOf(code), DataId = IdOf(layout) };
            if (!_contexts.TryGetValue(applicationGuid, out CompileContext context))
                return true;
            context.Rebuilt();
            AfterGenerateCode?.Invoke(this, new CompileEventArgs(applicationGuid));
            return true;
        }

        /// <summary>The application's compile information is no longer up to date: the next code generation builds it anew.</summary>
        public void ForceRebuildAll(Guid applicationGuid)
        {
            if (_contexts.TryGetValue(applicationGuid, out CompileContext context))
                context.Outdated();
        }

        /// <summary>The areas of the application's compile information; its code calls no external functions
        /// (the stand-in's back ends link none); the application's guid is its code's and its data's id.</summary>
        public IDownloadInfo GetDownloadInfo(Guid applicationGuid, bool bOnlineChange, bool bForBootProject)
        {
            if (!_contexts.TryGetValue(applicationGuid, out CompileContext context))
                throw new InvalidOperationException("The application has no generated code.");
            return new DownloadInfo(context.Areas, applicationGuid);
        }

        private sealed class DownloadInfo : IDownloadInfo
        {
            public DownloadInfo(IArea[] areas, Guid id)
            {
                Areas = areas;
                CodeId = DataId = id;
            }

            public IArea[] Areas { get; }

            public IExternalReference[] ExternalReferences => new IExternalReference[0];

            public Guid CodeId { get; }

            public Guid DataId { get; }
        }

        private readonly Dictionary<Guid, CompileContext> _downloaded = new Dictionary<Guid, CompileContext>();

        public ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid) => _downloaded.TryGetValue(applicationGuid, out CompileContext context) ? context : null;

        /// <summary>The compile information and the code generated last are what was downloaded.</summary>
        public void UpdateDownloadContext(Guid applicationGuid)
        {
            if (_contexts.TryGetValue(applicationGuid, out CompileContext context))
                _downloaded[applicationGuid] = context;
            if (_generated.TryGetValue(applicationGuid, out Generated generated))
                _downloads[applicationGuid] = generated;
        }

        public event SignatureChangedEventHandler SignatureInserted;

        public event SignatureChangedEventHandler SignatureDeleted;

        /// <summary>A variable of a POU compiled for the application ("POU.variable", also after "Device.Application."), or a member of the
        /// runtime's information on one of its tasks ("__Task.member"); null for a name it does not have.</summary>
        public IVarRef GetVarReference(Guid applicationGuid, string stExpression)
        {
            if (string.IsNullOrEmpty(stExpression) || stExpression.Any(char.IsWhiteSpace))
                throw new ArgumentException("Not a variable expression: '" + stExpression + "'");
            string[] parts = stExpression.Split('.');
            // A monitoring expression names the device and the application first ("PLC.App.POU.variable").
            if (parts.Length == 4 && string.Equals(GetApplicationNameByGuid(applicationGuid), parts[1], StringComparison.OrdinalIgnoreCase))
                parts = new[] { parts[2], parts[3] };
            if (parts.Length != 2)
                return null;
            stExpression = parts[0] + "." + parts[1];
            TypeClass type;
            if (parts[0].StartsWith("__"))
            {
                int project = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                bool task = new ObjectManagerUtilities().GetAllObjects(project, typeof(ITaskObject), applicationGuid)
                    .Any(t => string.Equals(((ITaskObject)t).Name, parts[0].Substring(2), StringComparison.OrdinalIgnoreCase));
                if (!task || !s_taskInfo.TryGetValue(parts[1], out type))
                    return null;
            }
            else
            {
                IVariable variable = GetCompileContext(applicationGuid)?.GetSignature(parts[0])?.All
                    .FirstOrDefault(v => string.Equals(v.Name, parts[1], StringComparison.OrdinalIgnoreCase));
                if (variable == null)
                    return null;
                type = variable.Type.Class;
            }
            return new VarRef(applicationGuid, stExpression, type);
        }

        /// <summary>The object's signature in the compile information of an application (null: it is not compiled); no
        /// precompile context.</summary>
        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext context)
        {
            context = null;
            return _contexts.Values.Select(c => c.GetSignature(objectGuid)).FirstOrDefault(s => s != null);
        }

        /// <summary>The expressions here name global variables: the scope does not change them.</summary>
        public IVarRef GetVarReference(Guid applicationGuid, string stScope, string stExpression, int nProjectHandle, Guid objectGuid) =>
            GetVarReference(applicationGuid, string.IsNullOrEmpty(stScope) ? stExpression : stScope + "." + stExpression);

        /// <summary>"[Device.Application.]POU.variable"; null where no compiled application has it.</summary>
        public IVariable GetVariable(string stExpression, bool bWithApplicationPrefix)
        {
            string[] parts = (stExpression ?? string.Empty).Split('.');
            if (parts.Length != (bWithApplicationPrefix ? 4 : 2))
                return null;
            return _contexts
                .Where(c => !bWithApplicationPrefix || string.Equals(GetApplicationNameByGuid(c.Key), parts[1], StringComparison.OrdinalIgnoreCase))
                .Select(c => c.Value.GetSignature(parts[parts.Length - 2])?.All.FirstOrDefault(v => string.Equals(v.Name, parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)))
                .FirstOrDefault(v => v != null);
        }

        public string GetApplicationNameByGuid(Guid applicationGuid) => SystemInstances.Engine.Projects.Projects
            .Where(p => SystemInstances.ObjectMgr.ExistsObject(p.Handle, applicationGuid))
            .Select(p => SystemInstances.ObjectMgr.GetObjectToRead(p.Handle, applicationGuid))
            .FirstOrDefault(m => m.Object is _3S.ElreVia.ApplicationObject.IApplicationObject)?.Name;
        /// <summary>The stand-in keeps no compile context apart from the models, so the removal is the same.</summary>
        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid, bool bUpdateCompileContext) => RemoveLanguageModelOfObject(nProjectHandle, objectGuid);

        /// <summary>Removes the models put whose language model has an element with the object's id.</summary>
        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid)
        {
            foreach (ILanguageModelProvider provider in new List<ILanguageModelProvider>(_models.Keys))
            {
                System.Xml.Linq.XElement model;
                try
                {
                    model = System.Xml.Linq.XElement.Parse(_models[provider]);
                }
                catch (System.Xml.XmlException)
                {
                    continue;
                }
                foreach (System.Xml.Linq.XElement element in model.DescendantsAndSelf())
                    if (Guid.TryParse((string)element.Attribute("id") ?? string.Empty, out Guid id) && id == objectGuid)
                    {
                        _models.Remove(provider);
                        break;
                    }
            }
        }

        public IPreCompileContext GetPrecompileContext(Guid applicationGuid) => new PreCompileContext(applicationGuid);

        /// <summary>The stand-in compiles no libraries: a library's application has no compile context here.</summary>
        public Guid GetCompileContextGuidByName(string stLibraryName, string stApplicationName) => Guid.Empty;

        /// <summary>The signature named by the base expression, in the open projects' applications.</summary>
        public ISignature2 GetBaseSignature(ISignature2 sign)
        {
            string stBase = sign?.BaseExpression?.ToString();
            if (string.IsNullOrEmpty(stBase))
                return null;
            return AllPreCompileContexts(false, false).Select(c => c.GetSignature(stBase)).OfType<ISignature2>().FirstOrDefault();
        }

        public Guid GetApplicationGuidByName(string stName)
        {
            string[] parts = stName.Split('.');
            return parts.Length == 2 ? new MonitoringUtilities().GetApplicationGuid(parts[0], parts[1]) : Guid.Empty;
        }
        public IPreCompileContext[] AllPreCompileContexts(bool bWithAccessRight, bool bOrderByProject) => SystemInstances.Engine.Projects.Projects
            .SelectMany(p => SystemInstances.ObjectMgr.GetAllObjects(p.Handle).Where(g => typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(p.Handle, g).ObjectType)))
            .Select(g => (IPreCompileContext)new PreCompileContext(g)).ToArray();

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

        private readonly Dictionary<Guid, CompileContext> _contexts = new Dictionary<Guid, CompileContext>();

        /// <summary>The members of the runtime's information on a task (its implicit variable "__Task").</summary>
        private static readonly Dictionary<string, TypeClass> s_taskInfo = new Dictionary<string, TypeClass>(StringComparer.OrdinalIgnoreCase)
        {
            { "dwCycleCount", TypeClass.DWord }, { "dwLastCycleTime", TypeClass.DWord }, { "dwAverageCycleTime", TypeClass.DWord },
            { "dwMaxCycleTime", TypeClass.DWord }, { "dwMinCycleTime", TypeClass.DWord }, { "diJitter", TypeClass.DInt },
        };

        public event EventHandler<CompileEventArgs> AfterCompile;

        public event EventHandler<CompileEventArgs> CodeChanged;

        public event EventHandler BeforeClearAll;

        public event EventHandler AfterLazyLibraryLoad;

        /// <summary>The libraries of a project just opened are loaded (the stand-in loads them with the project): AfterLazyLibraryLoad.</summary>
        internal void RaiseAfterLazyLibraryLoad() => AfterLazyLibraryLoad?.Invoke(this, EventArgs.Empty);

        public event CompileEventHandler AfterGenerateCode;

        /// <summary>As the build does: the POU compiled for the application joins its compile information
        /// (made with the memory layout of the application's device type) as the code of the POU object of
        /// that name below the application, if there is one; then AfterCompile is raised.</summary>
        public void AddCompiledPou(Guid applicationGuid, ITargetSettings settings, StPou pou, RiscCompiledCode code)
        {
            if (!_contexts.TryGetValue(applicationGuid, out CompileContext context))
                _contexts[applicationGuid] = context = new CompileContext(settings, applicationGuid);
            int project = SystemInstances.Engine.Projects.PrimaryProject?.Handle ?? -1;
            IObject pouObject = project < 0 ? null : new ObjectManagerUtilities().GetAllObjects(project, typeof(_3S.ElreVia.POUObject.IPOUObject), applicationGuid)
                .FirstOrDefault(o => string.Equals(o.MetaObject.Name, pou.Name, StringComparison.OrdinalIgnoreCase));
            context.Add(pou, code, pouObject?.MetaObject.ObjectGuid ?? Guid.Empty);
            AfterCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
        }

        /// <summary>As the host's "Clean all" does: BeforeClearAll, then the compile information of every application is gone.</summary>
        public void ClearAll()
        {
            BeforeClearAll?.Invoke(this, EventArgs.Empty);
            _contexts.Clear();
        }

        /// <summary>As the host's "Clean" does for one application: its generated code is gone and its next build builds
        /// it anew (the POUs that the compile verb gave stay, as the host's next build compiles them again).</summary>
        public void Clean(Guid applicationGuid)
        {
            ForceRebuildAll(applicationGuid);
            _generated.Remove(applicationGuid);
        }

        /// <summary>The stand-in keeps no download context (every download is a full one), so there is nothing to forget.</summary>
        public void ClearDownloadContext(Guid applicationGuid)
        {
        }

        public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid)
            => SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, objectGuid)
               && SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Properties.OfType<IBuildProperty4>().Any(p => p.ExcludeFromBuildLocal);

        public ILanguageModelBuilder CreateLanguageModelBuilder() => new LanguageModelBuilder();

        /// <summary>The precompile context of the open library project of the path (or id); null for none.</summary>
        public IPreCompileContext GetLibraryPrecompileContext(string stLibrary) => SystemInstances.Engine.Projects.Projects
            .Where(p => string.Equals(p.Id, stLibrary, StringComparison.OrdinalIgnoreCase))
            .SelectMany(p => SystemInstances.ObjectMgr.GetAllObjects(p.Handle).Where(g => typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(p.Handle, g).ObjectType)))
            .Select(g => (IPreCompileContext)new PreCompileContext(g)).FirstOrDefault();
}
}

// Stand-in for the host platform: the pre-compiled state of an application of a project. Its
// global declarations are the objects below the application and the variables that IO mappings
// create in it (mappings of the connectors whose application it is).
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Answers the precompile queries of one application from the signatures the language model
    /// compiled for it and from the object manager. Signatures are looked up by object guid or by
    /// name regardless of case, and sub-signatures are those whose parent id is the found
    /// signature's id. Declarations are the names of the application's child objects plus the
    /// variables that IO mappings create on connectors belonging to the application, with
    /// duplicates removed. The context serves as its own scope for every object, and its identifier
    /// and expression infos carry no type.
    /// </summary>
    public class PreCompileContext : IPreCompileContext, IPreCompileScope
    {
        private sealed class IdentifierInfo : IIdentifierInfo
        {
            public UniversalIdentifierInfoFlags Flags => default(UniversalIdentifierInfoFlags);

            public IVariable Variable => null;

            public ISignature Signature => null;

            /// <summary>The stand-in's identifiers carry no declared type.</summary>
            public IType Type => null;

            public string Name { get; set; }

            public string Comment => null;

            public System.Drawing.Icon GetIcon() => System.Drawing.SystemIcons.Application;
        }

        private readonly Guid _applicationGuid;

        public PreCompileContext(Guid applicationGuid)
        {
            _applicationGuid = applicationGuid;
        }

        public string LibraryPath => string.Empty;

        public Guid ApplicationGuid => _applicationGuid;

        public IPreCompileScope CreatePrecompileScope(Guid objectGuid) => this;

        /// <summary>The signatures compiled for the application (its compile information).</summary>
        public ISignature[] AllSignatures => (SystemInstances.LanguageModelMgr.GetCompileContext(_applicationGuid) as ICompileContext13)?.AllSignatures ?? new ISignature[0];

        public ISignature[] GetSubSignatures(Guid objectGuid)
        {
            ISignature sign = AllSignatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);
            return sign == null ? new ISignature[0] : AllSignatures.Where(s => s != sign && s.ParentSignatureId == sign.Id).ToArray();
        }

        public string Namespace => LibraryPath;

        public ISignature GetSignature(string stName) => AllSignatures.FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));

        public ISignature FindSignatureGlobal(string stName) => GetSignature(stName);

        public IIdentifierInfo[] GetAllDeclarations()
        {
            var names = new List<string>();
            IObjectManager mgr = SystemInstances.ObjectMgr;
            foreach (IProject project in SystemInstances.Engine.Projects.Projects)
            {
                if (!mgr.GetAllObjects(project.Handle).Contains(_applicationGuid))
                    continue;
                names.AddRange(mgr.GetMetaObjectStub(project.Handle, _applicationGuid).SubObjectGuids.Select(g => mgr.GetMetaObjectStub(project.Handle, g).Name));
                foreach (Guid guid in mgr.GetAllObjects(project.Handle))
                {
                    if (!(mgr.GetObjectToRead(project.Handle, guid).Object is IDeviceObject device))
                        continue;
                    foreach (IConnector connector in device.Connectors)
                        if ((connector as IIoProvider)?.GetApplication()?.ObjectGuid == _applicationGuid && connector.HostParameterSet is IParameterSet set)
                            foreach (IParameter parameter in ((DeviceConnector)connector)._parameters)
                                CreatedVariables(parameter, names);
                }
            }
            return names.Distinct().Select(n => (IIdentifierInfo)new IdentifierInfo { Name = n }).ToArray();
        }

        public IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, out bool bSearchAborted)
        {
            bSearchAborted = false;
            if (string.IsNullOrEmpty(stAccessPath) || stAccessPath == ".")
                return GetAllDeclarations().Concat(AllSignatures.Select(s => new IdentifierInfo { Name = s.Name })).ToArray();
            return GetSignature(stAccessPath)?.All.Select(v => (IIdentifierInfo)new IdentifierInfo { Name = v.Name }).ToArray() ?? new IIdentifierInfo[0];
        }

        public IIdentifierInfo[] GetIdentifierInfo(Guid objectGuid, string stIdentifier) => GetAllDeclarations().Where(i => string.Equals(i.Name, stIdentifier, StringComparison.OrdinalIgnoreCase)).ToArray();

        private static void CreatedVariables(IDataElement element, List<string> names)
        {
            foreach (IVariableMapping mapping in element.IoMapping.VariableMappings)
                if (mapping.CreateVariable)
                    names.Add(mapping.Variable);
            if (element.HasSubElements)
                foreach (IDataElement sub in element.SubElements)
                    CreatedVariables(sub, names);
        }

        public ISignature GetSignature(Guid objectGuid) => AllSignatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);

        /// <summary>The stand-in's context types no expressions: the info's type is null.</summary>
        public IExpressionInfo GetExpressionInfo(Guid objectGuid, string stExpression) => new ExpressionInfo();

        private sealed class ExpressionInfo : IExpressionInfo
        {
            public IType Type => null;
        }
}
}

// Stand-in for the host platform: the device description builder. It writes the stand-in's plain
// form of a device description, which the device repository installs:
//   <DeviceDescription>
//     <Types><StructType Name=…><Component Identifier= Type= Name=><Default>…</Default></Component></StructType></Types>
//     <Files><File Id= Name=>base64 content</File></Files>
//     <Device> (and <Module ModuleId=…> for each module)
//       <DeviceIdentification Type= Id= Version= />  (the device only)
//       <DeviceInfo Name= Description= Vendor= OrderNumber=><File Key= Ref= /></DeviceInfo>
//       <Connector ModuleType= Interface= Role= ConnectorId= Slots=>
//         <Parameter Id= Type= Name= Description=><Default>IEC literal</Default></Parameter>
//           (a section's parameters stand in the connector too, with Section=; their attributes Download=,
//           OfflineAccess=, … and custom types <CustomType> as set)
//         <Var Max=/>, <Fixed><Modules><ModuleRef>id</ModuleRef></Modules></Fixed>: a connector's adapter
// Bit field types are <BitfieldType Name= BaseType=> with their components. Where a types namespace is
// set, the description's types and the parameters and components of those types are named "ns:Name".
// Texts are written in the language they were given in.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{40DC4A4B-A01A-4EBA-A7BD-E903A3530693}")]
    public class DeviceDescriptionBuilder : IBuilder6
    {
        private readonly XElement _types = new XElement("Types");
        private readonly XElement _files = new XElement("Files");
        private readonly XElement _root;
        private XElement _device;

        public DeviceDescriptionBuilder()
        {
            _root = new XElement("DeviceDescription", _types, _files);
        }

        public IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stText) => new Text(stText);

        public IBuilderValueType CreateValueType(string stType) => new Value();

        public IBuilderStructType AddStructType(string stName)
        {
            var type = new XElement("StructType", new XAttribute("Name", stName));
            _types.Add(type);
            return new Node(type);
        }

        public IBuilderFileRef AddFileRef(string stLanguage, string stNamespace, string stIdentifier, string stFile)
        {
            _files.Add(new XElement("File", new XAttribute("Id", stIdentifier), new XAttribute("Name", Path.GetFileName(stFile)), Convert.ToBase64String(File.ReadAllBytes(stFile))));
            return new Text(stIdentifier);
        }

        public IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
            => new Node(new XElement("DeviceIdentification", new XAttribute("Type", nType), new XAttribute("Id", stId), new XAttribute("Version", stVersion)));

        public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon)
            => new Node(new XElement("DeviceInfo", new XAttribute("Name", Text.Of(name)), new XAttribute("Description", Text.Of(description)),
                new XAttribute("Vendor", Text.Of(vendor)), new XAttribute("OrderNumber", stOrderNumber ?? "")));

        public IBuilderDevice2 CreateDevice2(IBuilderDeviceIdentification identification, IBuilderDeviceInfo info)
        {
            _device?.Remove();
            _device = new XElement("Device", ((Node)identification).Element, ((Node)info).Element);
            _files.AddBeforeSelf(_device);
            return new Node(_device);
        }

        public IBuilderDevice2 CreateDevice2(bool bHidden, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info)
        {
            IBuilderDevice2 device = CreateDevice2(identification, info);
            if (bHidden)
                _device.SetAttributeValue("Hidden", true);
            return device;
        }

        public IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType)
        {
            var type = new XElement("BitfieldType", new XAttribute("Name", stName), new XAttribute("BaseType", stBaseType));
            _types.Add(type);
            return new Node(type);
        }

        public string GetNewUniqueTypeName(string stName)
        {
            string stUnique = stName;
            for (int i = 1; _typeNames.Contains(stUnique) || _types.Elements().Any(t => (string)t.Attribute("Name") == stUnique); i++)
                stUnique = stName + i;
            _typeNames.Add(stUnique);
            return stUnique;
        }

        private readonly System.Collections.Generic.HashSet<string> _typeNames = new System.Collections.Generic.HashSet<string>();

        public void SetStringsNamespace(string stNamespace) => _root.SetAttributeValue("StringsNamespace", stNamespace);

        public void SetTypesNamespace(string stNamespace) => _root.SetAttributeValue("TypesNamespace", stNamespace);

        public void SetFilesNamespace(string stNamespace) => _root.SetAttributeValue("FilesNamespace", stNamespace);

        public void SetImportPluginVersion(Version version) => _root.SetAttributeValue("ImportPluginVersion", version);

        public void SetExternalConverterPluginVersion(Version version) => _root.SetAttributeValue("ExternalConverterPluginVersion", version);

        public void SetExternalConverterMissing() => _root.SetAttributeValue("ExternalConverterMissing", true);

        public IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo info)
        {
            var module = new XElement("Module", new XAttribute("ModuleId", stModuleId), ((Node)info).Element);
            _root.Add(module);
            return new Node(module);
        }

        public void BuildDeviceDescription(Stream stream)
        {
            if (_device == null)
                throw new InvalidOperationException("The description has no device (CreateDevice2).");
            string stTypes = (string)_root.Attribute("TypesNamespace");
            if (!string.IsNullOrEmpty(stTypes))
            {
                var local = _types.Elements().Select(t => (string)t.Attribute("Name")).ToList();
                foreach (XAttribute type in _root.Descendants().Attributes("Type").Concat(_types.Elements().Attributes("Name")).Where(a => local.Contains(a.Value)).ToList())
                    type.Value = stTypes + ":" + type.Value;
            }
            _root.Save(stream);
        }

        private sealed class Text : IBuilderStringRef, IBuilderFileRef
        {
            public Text(string stText)
            {
                Value = stText;
            }

            public string Value { get; }

            public static string Of(IBuilderStringRef text) => (text as Text)?.Value ?? "";
        }

        private sealed class Value : IBuilderValueType
        {
            private string _stDefault;
            private readonly System.Collections.Generic.List<string> _elements = new System.Collections.Generic.List<string>();

            /// <summary>The default; with element values, the structure's literal "(a:=1, b:=2)".</summary>
            public string Default => _elements.Count > 0 ? "(" + string.Join(", ", _elements) + ")" : _stDefault;

            public void SetDefaultValue(string stValue) => _stDefault = stValue;

            public void AddElementValue(string stElement, string stValue) => _elements.Add(stElement + ":=" + stValue);

            public void AddElementValue(string stElement, IBuilderValueType value) => AddElementValue(stElement, ((Value)value).Default);
        }

        /// <summary>One element of the description being built.</summary>
        private sealed class Node : IBuilderDeviceIdentification, IBuilderDeviceInfo, IBuilderDevice2, IBuilderModuleDevice, IBuilderSlotAdapter,
            IBuilderConnector4, IBuilderParameter4, IBuilderStructType, IBuilderBitfieldType, IBuilderParameterSection, IBuilderVarAdapter,
            IBuilderFixedAdapter, IBuilderModule, IBuilderModuleList, IBuilderDependentDevice2, IBuilderAddLogicalDevice, IBuilderLogicalDevice,
            IBuilderExtendedDriverInfo3, IBuilderLib3, IBuilderFBInstance
        {
            private XElement _modules;
            private readonly XElement _connector;

            /// <summary>A section's node: its parameters go to the connector.</summary>
            private Node(XElement element, XElement connector) : this(element)
            {
                _connector = connector;
            }

            public Node(XElement element)
            {
                Element = element;
            }

            public XElement Element { get; }

            public void AddFileRef(string stKey, IBuilderFileRef file) => Element.Add(new XElement("File", new XAttribute("Key", stKey), new XAttribute("Ref", ((Text)file).Value)));

            public IBuilderSlotAdapter CreateSlotAdapter(int nSlots, bool bAllowEmpty) => new Node(new XElement("Slots", nSlots));

            public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderSlotAdapter adapter)
            {
                var connector = new XElement("Connector", new XAttribute("ModuleType", nModuleType), new XAttribute("Interface", stInterface),
                    new XAttribute("Role", "Parent"), new XAttribute("ConnectorId", 0), new XAttribute("Slots", (int)((Node)adapter).Element));
                if (((Node)adapter)._modules != null)
                    connector.Add(((Node)adapter)._modules);
                Element.Add(connector);
                return new Node(connector);
            }

            public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter)
            {
                if (((Node)adapter).Element.Name == "Slots")
                    return AddConnector(nModuleType, stInterface, (IBuilderSlotAdapter)adapter);
                var connector = new XElement("Connector", new XAttribute("ModuleType", nModuleType), new XAttribute("Interface", stInterface),
                    new XAttribute("Role", "Parent"), new XAttribute("ConnectorId", 0), ((Node)adapter).Element);
                Element.Add(connector);
                return new Node(connector);
            }

            public void SetModuleList(IBuilderModuleList list) => _modules = ((Node)list).Element;

            public IBuilderVarAdapter CreateVarAdapter() => new Node(new XElement("Var"));

            public void SetMax(int nMax) => Element.SetAttributeValue("Max", nMax);

            public IBuilderModule CreateModuleDevice(string stModuleId) => new Node(new XElement("ModuleRef", stModuleId));

            public IBuilderModuleList CreateModuleList(IBuilderModule module) => new Node(new XElement("Modules", ((Node)module).Element));

            public IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList list) => new Node(new XElement("Fixed", ((Node)list).Element));

            public void AddDependentDevice(IBuilderDeviceIdentification identification) => AddDependentDevice(identification, true);

            public void AddDependentDevice(IBuilderDeviceIdentification identification, bool bVisible)
                => Element.Add(new XElement("DependentDevice", ((Node)identification).Element.Attributes(), new XAttribute("Visible", bVisible)));

            public IBuilderLogicalDevice AddLogicalDevice()
            {
                var logical = new XElement("LogicalDevice");
                Element.Add(logical);
                return new Node(logical);
            }

            public void AddMatchingLogicalDevice(int nType, string stId, string stVersion)
                => Element.Add(new XElement("Matching", new XAttribute("Type", nType), new XAttribute("Id", stId), new XAttribute("Version", stVersion ?? "")));

            public void SetInsertAutoIndex(int nIndex) => Element.SetAttributeValue("InsertAutoIndex", nIndex);

            public void AddCategory(int nCategory) => Element.Add(new XElement("Category", nCategory));

            public void AddCustomType(ObjectNode node) => Element.Add(new XElement("CustomType", XElement.Parse(node.Element.OuterXml)));

            public IBuilderParameterSection AddParameterSection(IBuilderStringRef name) => new Node(new XElement("Section", Text.Of(name)), Element);

            public void SetHostPath(int nHostPath) => Element.SetAttributeValue("HostPath", nHostPath);

            public void SetInterfaceName(IBuilderStringRef name) => Element.SetAttributeValue("InterfaceName", Text.Of(name));

            public void SetExplicit(bool bExplicit) => Element.SetAttributeValue("Explicit", bExplicit);

            public IBuilderExtendedDriverInfo3 SetExtendedDriverInfo(bool bNeedsBusCycle)
            {
                var driver = new XElement("DriverInfo", new XAttribute("NeedsBusCycle", bNeedsBusCycle));
                Element.Add(driver);
                return new Node(driver);
            }

            public IBuilderLib AddRequiredLib(string stName, string stVendor, string stVersion, string stIdentifier, string stPlaceholder)
            {
                var lib = new XElement("RequiredLib", new XAttribute("Name", stName), new XAttribute("Vendor", stVendor), new XAttribute("Version", stVersion),
                    new XAttribute("Identifier", stIdentifier), new XAttribute("Placeholder", stPlaceholder));
                Element.Add(lib);
                return new Node(lib);
            }

            public IBuilderFBInstance AddFBInstance(string stType, string stName)
            {
                var instance = new XElement("FBInstance", new XAttribute("Type", stType), new XAttribute("Name", stName));
                Element.Add(instance);
                return new Node(instance);
            }

            public void SetInitialize(string stMethod) => Element.SetAttributeValue("Initialize", stMethod);

            public void LoadAsSystemLibrary(bool bSystem) => Element.SetAttributeValue("System", bSystem);

            public void AddAdditionalInterface(string stInterface)
                => Element.SetAttributeValue("Additional", string.Join(";", new[] { (string)Element.Attribute("Additional"), stInterface }.Where(i => !string.IsNullOrEmpty(i))));

            public void AddShowEditor(string stName)
                => Element.SetAttributeValue("AllowedPages", string.Join(",", new[] { (string)Element.Attribute("AllowedPages"), stName }.Where(i => !string.IsNullOrEmpty(i))));

            public void SetHideInStatusPage(bool bHide) => Element.SetAttributeValue("HideInStatusPage", bHide);

            public void SetAttributeChannel(ChannelType channel) => Element.SetAttributeValue("Channel", channel);

            public void SetAttributeDownload(bool bDownload) => Element.SetAttributeValue("Download", bDownload);

            public void SetAttributeOfflineAccess(AccessRight access) => Element.SetAttributeValue("OfflineAccess", access);

            public void SetAttributeOnlineAccess(AccessRight access) => Element.SetAttributeValue("OnlineAccess", access);

            public void SetAttributeFunctional(bool bFunctional) => Element.SetAttributeValue("Functional", bFunctional);

            public void SetAttributeDiag(DiagType diag) => Element.SetAttributeValue("Diag", diag);

            public void AddCustomType(string stCustomType) => Element.Add(new XElement("CustomType", stCustomType));

            public void AddCustomType(XmlElement customType) => Element.Add(new XElement("CustomType", XElement.Parse(customType.OuterXml)));

            public void SetLogicalParameter(bool bLogical) => Element.SetAttributeValue("Logical", bLogical);

            public void SetMapOffset(ulong ulOffset) => Element.SetAttributeValue("MapOffset", ulOffset);

            public void SetMapSize(ulong ulSize) => Element.SetAttributeValue("MapSize", ulSize);

            public void SetConnectorRole(ConnectorRole role) => Element.SetAttributeValue("Role", role == ConnectorRole.Child ? "Child" : "Parent");

            public void SetConnectorId(int nConnectorId) => Element.SetAttributeValue("ConnectorId", nConnectorId);

            public IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType value)
            {
                var parameter = new XElement("Parameter", new XAttribute("Id", lParameterId), new XAttribute("Type", stType), new XAttribute("Name", Text.Of(name)));
                if (((Value)value)?.Default != null)
                    parameter.Add(new XElement("Default", ((Value)value).Default));
                if (_connector != null)
                    parameter.SetAttributeValue("Section", Element.Value);
                (_connector ?? Element).Add(parameter);
                return new Node(parameter);
            }

            public void SetDescription(IBuilderStringRef description) => Element.SetAttributeValue("Description", Text.Of(description));

            public void AddComponent(string stIdentifier, string stType, IBuilderValueType value, IBuilderStringRef visibleName)
            {
                var component = new XElement("Component", new XAttribute("Identifier", stIdentifier), new XAttribute("Type", stType), new XAttribute("Name", Text.Of(visibleName)));
                if (((Value)value)?.Default != null)
                    component.Add(new XElement("Default", ((Value)value).Default));
                Element.Add(component);
            }
        }
    }
}

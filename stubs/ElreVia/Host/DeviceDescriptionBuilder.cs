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
// Texts are written in the language they were given in.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{40DC4A4B-A01A-4EBA-A7BD-E903A3530693}")]
    public class DeviceDescriptionBuilder : IBuilder4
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
            public string Default { get; private set; }

            public void SetDefaultValue(string stValue) => Default = stValue;
        }

        /// <summary>One element of the description being built.</summary>
        private sealed class Node : IBuilderDeviceIdentification, IBuilderDeviceInfo, IBuilderDevice2, IBuilderModuleDevice, IBuilderSlotAdapter,
            IBuilderConnector, IBuilderParameter, IBuilderStructType
        {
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
                Element.Add(connector);
                return new Node(connector);
            }

            public void SetConnectorRole(ConnectorRole role) => Element.SetAttributeValue("Role", role == ConnectorRole.Child ? "Child" : "Parent");

            public void SetConnectorId(int nConnectorId) => Element.SetAttributeValue("ConnectorId", nConnectorId);

            public IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType value)
            {
                var parameter = new XElement("Parameter", new XAttribute("Id", lParameterId), new XAttribute("Type", stType), new XAttribute("Name", Text.Of(name)));
                if (((Value)value)?.Default != null)
                    parameter.Add(new XElement("Default", ((Value)value).Default));
                Element.Add(parameter);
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

// Stand-in for the host platform: the PLCopen XML export: each object marked for export, with the marked objects below it, written in the stand-in's archive form (Object elements with the object's name, type and stored fields, nested as the objects are; see ObjectArchive).
// An object of a plug-in that writes its own PLCopen XML (ICustomPLCopenXMLObject) writes it into its Object element (with its id, type and factory), starting in a "CustomObject" element.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.PLCopenXML;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6ACC2EB0-195F-4884-B197-68AD1D6FB791}")]
    public class PLCopenXMLExportService : IPLCopenXMLExportService
    {
        public IPLCopenXMLExportObject CreateExportObject(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            return new ExportObject(stub.ObjectGuid, stub.SubObjectGuids.Select(g => CreateExportObject(nProjectHandle, g)).ToArray());
        }

        public void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> exportObjects, Stream stream, IPLCopenXMLExportReporter reporter)
        {
            var root = new XElement("Project");
            foreach (ExportObject node in exportObjects.Cast<ExportObject>())
                Write(nProjectHandle, node, root, reporter);
            new XDocument(root).Save(stream);
        }

        private static void Write(int nProjectHandle, ExportObject node, XElement parent, IPLCopenXMLExportReporter reporter)
        {
            if (!node.MarkedForExport)
                return;
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, node.ObjectGuid);
            XElement element;
            if (mo.Object is ICustomPLCopenXMLObject custom)
            {
                // The object writes its own PLCopen XML, starting in the element the host opens for it.
                element = new XElement("Object", new XAttribute("Name", mo.Name), new XAttribute("ObjectId", mo.ObjectGuid.ToString("B")));
                Guid typeGuid, factoryGuid;
                using (System.Xml.XmlWriter writer = element.CreateWriter())
                {
                    writer.WriteStartElement("CustomObject");
                    custom.Export(writer, reporter, out string _, out typeGuid, out factoryGuid);
                    writer.WriteEndElement();
                }
                element.Add(new XAttribute("Type", typeGuid.ToString("B")), new XAttribute("Factory", factoryGuid.ToString("B")));
            }
            else
            {
                XElement stored = ObjectArchive.Write("Object", mo.Object);
                element = new XElement(stored.Name, new XAttribute("Name", mo.Name), stored.Attributes(), stored.Nodes());
            }
            parent.Add(element);
            foreach (ExportObject child in node.Children.Cast<ExportObject>())
                Write(nProjectHandle, child, element, reporter);
        }

        private sealed class ExportObject : IPLCopenXMLExportObject
        {
            public ExportObject(Guid objectGuid, IPLCopenXMLExportObject[] children)
            {
                ObjectGuid = objectGuid;
                Children = children;
            }

            public Guid ObjectGuid { get; }

            public bool MarkedForExport { get; set; }

            public IPLCopenXMLExportObject[] Children { get; }
        }
    }
}

// Stand-in for the host platform: the PLCopen XML import, of files in the form the export service writes: each
// Object element an object with the objects below it. An object of a plug-in that writes its own PLCopen XML (a
// "CustomObject" element in it) reads it itself (ICustomPLCopenXMLObject.Import), into the object the import goes
// to; the others are read from their stored fields (see ObjectArchive) and added below their parent. An object
// whose name its parent has already goes as the reporter decides (replaced, skipped, or the import ends).
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.PLCopenXML;
using _3S.ElreVia.POUObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}")]
    public class PLCopenXMLImportService : IPLCopenXMLImportService
    {
        public IPLCopenXMLFile Open(Stream stream)
        {
            var document = new XmlDocument();
            document.Load(stream);
            return new ImportFile(document.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Object").Select(e => new ImportObject(e)).ToArray());
        }

        public void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IPLCopenXMLImportObject[] objects, bool bReplace, IPLCopenXMLImportReporter reporter)
        {
            InImport = true;
            try
            {
                foreach (ImportObject obj in objects.Cast<ImportObject>())
                    if (!Import(nProjectHandle, parentObjectGuid, parentObjectGuid, obj, reporter))
                        return;
            }
            finally
            {
                InImport = false;
            }
        }

        /// <summary>True while an import adds its objects.</summary>
        internal static bool InImport { get; private set; }

        /// <summary>Imports the object below the parent, and the objects below it; false when the import ends.</summary>
        private static bool Import(int nProjectHandle, Guid target, Guid parent, ImportObject obj, IPLCopenXMLImportReporter reporter)
        {
            if (reporter.Aborting)
                return false;
            string stName = obj.Element.GetAttribute("Name");
            if (obj.Custom != null)
            {
                var custom = ComponentManager.Singleton.CreateInstance(new Guid(obj.Element.GetAttribute("Type"))) as ICustomPLCopenXMLObject;
                if (custom == null)
                    reporter.ReportError(stName + " cannot be imported: its type writes no PLCopen XML of its own.");
                else
                    custom.Import(nProjectHandle, target, obj.Custom, reporter);
                return true;
            }
            Guid existing = parent == Guid.Empty
                ? SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle).FirstOrDefault(g => Name(nProjectHandle, g, Guid.Empty) == stName)
                : SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, parent).SubObjectGuids.FirstOrDefault(g => Name(nProjectHandle, g, parent) == stName);
            if (existing != Guid.Empty)
            {
                switch (reporter.ResolveConflict(nProjectHandle, existing))
                {
                    case ConflictResolve.SkipObject:
                        reporter.ReportSkipped(stName);
                        return true;
                    case ConflictResolve.Abort:
                        return false;
                }
                SystemInstances.ObjectMgr.RemoveObject(nProjectHandle, existing);
            }
            var stored = XElement.Parse(obj.Element.OuterXml);
            Guid guid = SystemInstances.ObjectMgr.AddObject(nProjectHandle, parent, Guid.NewGuid(), (IObject)ObjectArchive.Read(stored), stName, -1);
            if (existing != Guid.Empty)
                reporter.ReportReplaced(nProjectHandle, guid);
            else
                reporter.ReportAdded(nProjectHandle, guid);
            return obj.Children.Cast<ImportObject>().All(child => Import(nProjectHandle, target, guid, child, reporter));
        }

        /// <summary>The name of the object if it is directly below the parent (null: it is not).</summary>
        private static string Name(int nProjectHandle, Guid objectGuid, Guid parent)
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            return stub.ParentObjectGuid == parent ? stub.Name : null;
        }

        private sealed class ImportFile : IPLCopenXMLFile
        {
            public ImportFile(IPLCopenXMLImportObject[] objects)
            {
                Objects = objects;
            }

            public IPLCopenXMLImportObject[] Objects { get; }
        }

        private sealed class ImportObject : IPLCopenXMLImportObject
        {
            public ImportObject(XmlElement element)
            {
                Element = element;
                Custom = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Name == "CustomObject");
                Children = element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Object").Select(e => new ImportObject(e)).ToArray();
            }

            public XmlElement Element { get; }

            /// <summary>The element the object's own PLCopen XML starts with (null: the object is stored as the host stores it).</summary>
            public XmlElement Custom { get; }

            public PLCopenXMLObjectType Type => Custom?.GetAttribute("CustomObjectType") == "Task" ? PLCopenXMLObjectType.eTask
                : typeof(IPOUObject).IsAssignableFrom(ComponentManager.Singleton.GetPlugInType(new Guid(Element.GetAttribute("Type")), false)) ? PLCopenXMLObjectType.ePou
                : PLCopenXMLObjectType.eOther;

            public IPLCopenXMLImportObject[] Children { get; }
        }
    }
}

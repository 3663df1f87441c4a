// Stand-in for the host platform: an object that writes and reads its own PLCopen XML form.
using System;
using System.Xml;

namespace _3S.ElreVia.PLCopenXML
{
    public interface ICustomPLCopenXMLObject
    {
        void Export(XmlWriter writer, IPLCopenXMLExportReporter reporter, out string stDataName, out Guid objectTypeGuid, out Guid objectFactoryTypeGuid);

        void Import(int nProjectHandle, Guid parentObjectGuid, XmlElement rootElement, IPLCopenXMLImportReporter reporter);

        bool RequiresParentObject { get; }
    }
}

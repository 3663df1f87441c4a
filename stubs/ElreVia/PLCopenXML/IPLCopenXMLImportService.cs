// Stand-in for the host platform: reads PLCopen XML into a project.
using System;
using System.IO;

namespace _3S.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLImportService
    {
        IPLCopenXMLFile Open(Stream stream);

        void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IPLCopenXMLImportObject[] objects, bool bReplace, IPLCopenXMLImportReporter reporter);
    }
}

// Stand-in for the host platform: writes objects of a project as PLCopen XML.
using System;
using System.Collections.Generic;
using System.IO;

namespace _3S.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLExportService
    {
        /// <summary>The export node of the object and the objects below it (none marked for export yet).</summary>
        IPLCopenXMLExportObject CreateExportObject(int nProjectHandle, Guid objectGuid);

        /// <summary>Writes the objects marked for export, of the nodes given, to the stream.</summary>
        void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> exportObjects, Stream stream, IPLCopenXMLExportReporter reporter);
    }
}

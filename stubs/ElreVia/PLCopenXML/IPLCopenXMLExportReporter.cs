// Stand-in for the host platform: told of the problems of a PLCopen XML export.
using System;

namespace _3S.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLExportReporter
    {
        void ReportError(int nProjectHandle, Guid objectGuid, string stMessage);

        void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage);
    }
}

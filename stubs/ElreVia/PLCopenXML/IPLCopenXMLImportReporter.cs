// Stand-in for the host platform: told of what a PLCopen XML import does; decides conflicts.
using System;

namespace _3S.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLImportReporter
    {
        bool Aborting { get; }

        void ReportAdded(int nProjectHandle, Guid objectGuid);

        void ReportReplaced(int nProjectHandle, Guid objectGuid);

        void ReportSkipped(string stObjectName);

        void ReportError(string stMessage);

        void ReportWarning(string stMessage);

        ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid);
    }
}

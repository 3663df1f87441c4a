/*
 * Forwards each PLCopen XML export error or warning text to the engine's message service, ignoring
 * the project handle and object GUID that come with it.
 */
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.PLCopenXML;

using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    internal class PLCopenXMLExportReporter : IPLCopenXMLExportReporter
    {
        public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage)
        {
            SystemInstances.Engine.MessageService.Error(stMessage);
            return;
        }

        public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage)
        {
            SystemInstances.Engine.MessageService.Warning(stMessage);
            return;
        }
    }
}

/*
 * Exports an application of the primary project as PLCopenXML compressed with gzip. The
 * active-application entry point resolves the application's Guid and delegates to the Guid-based
 * method. That method checks that the object is an application and builds an export object for it.
 * It then flags that object and every descendant through recursive MarkAllForExport calls, writes
 * the XML into an in-memory stream and compresses it. Failures to find or read the application
 * surface as SourceCodeTransferException.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer
{
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using static _3S.ElreVia.Core.SystemInstances;
    using _3S.ElreVia.PLCopenXML;

    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.Guids;

    using System;
    using System.Collections.Generic;
    using System.IO;

    [TypeGuid("{C1D0B4B5-AA0F-4D91-840E-8FF8545EF385}")]
    class SourceCodeExporter : ISourceCodeExporter
    {
        /// <summary>
        /// Exports the source code of the active application.
        /// </summary>
        /// <returns>byte array, representing the exported source code as a gzip archive.</returns>
        public byte[] ExportActiveApplicationSourceCode()
        {
            var activeApplicationGuid = Engine.Projects.PrimaryProject.ActiveApplication;
            // Guid.Empty means the primary project has no active application.
            if (activeApplicationGuid == Guid.Empty)
            {
                throw new SourceCodeTransferException("Unable to find active application", SourceCodeError.UnableToExportApplication);
            }

            return ExportApplicationSourceCode(activeApplicationGuid);
        }

        public byte[] ExportApplicationSourceCode(Guid applicationGuid)
        {
            var projectHandle = Engine.Projects.PrimaryProject.Handle;
            if (!(ObjectMgr.GetObjectToRead(projectHandle, applicationGuid).Object is IApplicationObject))
            {
                throw new SourceCodeTransferException("Unable to request application object", SourceCodeError.UnableToExportApplication);
            }

            IPLCopenXMLExportService exporter =
                ComponentManager.Singleton.CreateInstance<IPLCopenXMLExportService>(ObjectGuids.Elrevia.PLCopenXMLExportService);
            List<IPLCopenXMLExportObject> exportList = new List<IPLCopenXMLExportObject>();

            IPLCopenXMLExportObject obj = exporter.CreateExportObject(projectHandle, applicationGuid);
            // A null export object leaves the list empty, and Export still runs with that empty
            // list.
            if (obj != null)
            {
                this.MarkAllForExport(obj);
                exportList.Add(obj);
            }

            var reporter = new PLCopenXMLExportReporter();

            // The export never touches disk; the whole XML is held in memory until it is
            // compressed.
            using (MemoryStream fileStream = new MemoryStream())
            {
                exporter.Export(projectHandle, exportList, fileStream, reporter);
                return GZippper.CompressToGZip(fileStream);
            }
        }

        /// <summary>
        /// Depth-first: each node is marked before its children, and a null node or a null child
        /// collection ends that branch.
        /// </summary>
        private void MarkAllForExport(IPLCopenXMLExportObject exportObject)
        {
            if (exportObject == null)
            {
                return;
            }

            exportObject.MarkedForExport = true;

            if (exportObject.Children != null)
            {
                foreach (IPLCopenXMLExportObject child in exportObject.Children)
                {
                    this.MarkAllForExport(child);
                }
            }
        }
    }
}

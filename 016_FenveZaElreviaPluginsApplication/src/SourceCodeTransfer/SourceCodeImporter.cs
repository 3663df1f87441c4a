/*
 * Restores source code from a device image into an existing application. ImportToDevice finds the
 * first application below the device and hands its Guid to CreateApplicationAndImportData. That
 * method loads the image, requires embedded source, gunzips it and opens the result as a
 * PLCopenXML file. The children of each top-level object are sorted by type, and one group is
 * passed to the import service. A missing device or missing source throws
 * SourceCodeTransferException, while any exception from decompression onwards is caught and
 * returned as false.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer
{
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.PLCopenXML;

    using FenveZa.Elrevia.Plugins.Image;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    [TypeGuid("{35192C6A-F1E2-411D-9EC7-E7EA7E30E420}")]
    class SourceCodeImporter : ISourceCodeImporter
    {
        public bool ImportToDevice(int nProjectHandle, IDeviceObject device, byte[] driveImage)
        {
            if (device == null)
            {
                throw new SourceCodeTransferException("No device supplied", SourceCodeError.UnableToImportApplication);
            }

            Guid applicationGuid = ProjectHelper.FindObjectIdBelow<IApplicationObject>(device);
            // Short-circuits to false when no application exists below the device, without reading
            // the image.
            return applicationGuid != Guid.Empty && CreateApplicationAndImportData(nProjectHandle, applicationGuid, driveImage);
        }

        public bool CreateApplicationAndImportData(int nProjectHandle, Guid applicationGuid, byte[] driveImage)
        {
            IImageObjectReader imageReader = ComponentManager.Singleton.CreateInstance<IImageObjectReader>(ObjectGuids.Mcs.ImageObjectReader);
            // The reader is needed before Load; if it is missing, InvalidOperationException is
            // thrown outside the catch below.
            if (imageReader == null)
            {
                throw new InvalidOperationException("Unable to create a target image reader object");
            }

            imageReader.Load(driveImage);

            // HasSourcecode is checked after Load, so an image without embedded source fails with
            // NoSourceCodeFoundInImage rather than a false return.
            if (!imageReader.HasSourcecode)
            {
                throw new SourceCodeTransferException("No source code available on the device.", SourceCodeError.NoSourceCodeFoundInImage);
            }

            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    memoryStream.Write(imageReader.SourceCodeData, 0, imageReader.SourceCodeData.Length);
                    var uncompressData = GZippper.DecompressFromGZip(memoryStream);

                    var targetMemory = new MemoryStream();
                    targetMemory.Write(uncompressData, 0, uncompressData.Length);
                    // Write leaves the position at the end, so the stream is rewound to 0 before
                    // the importer reads it.
                    targetMemory.Seek(0, SeekOrigin.Begin);

                    IPLCopenXMLImportService importer = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(ObjectGuids.Elrevia.PLCopenXMLImportService);
                    var reporter = new PLCopenXMLImportReporter();
                    IPLCopenXMLFile file = importer.Open(targetMemory);

                    // Create array from all appObjects Tasks, POU's lists
                    var tasks = new ArrayList();
                    var pous = new ArrayList();

                    // Only the direct children of each top-level object are collected; a child of
                    // type eTask goes to one list and every other child to the other.
                    foreach (IPLCopenXMLImportObject appObject in file.Objects)
                    {
                        foreach (IPLCopenXMLImportObject child in appObject.Children)
                        {
                            switch (child.Type)
                            {
                                case PLCopenXMLObjectType.eTask:
                                    pous.Add(child);
                                    break;

                                default:
                                    tasks.Add(child);
                                    break;
                            }
                        }
                    }

                    // Copy the objects to import into the import object array
                    var firstImport = new IPLCopenXMLImportObject[tasks.Count];
                    // Copies the tasks list, which holds the children whose type is not eTask,
                    // into the typed array that Import expects.
                    tasks.CopyTo(firstImport);

                    importer.Import(nProjectHandle, applicationGuid, file, firstImport, true, reporter);
                }
            }
            catch (Exception)
            {
                // Any failure in decompression, parsing or import returns false instead of
                // throwing, so callers see only success or failure.
                return false;
            }

            return true;
        }
    }
}

using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Devices;
using System;

namespace FenveZa.OfflineCyclicData.Files
{
    /// <summary>
    /// For handling SML file operations as maintained from the device side.
    /// </summary>
    public interface ISmlFileHandler : IDisposable
    {
        /// <summary>
        /// The GUID of the owning object i.e. the link layer that owns this handler.
        /// </summary>
        Guid OwnerGuid { get; }

        /// <summary>
        /// ...the device associated with the SML file.
        /// </summary>
        ILinkDevice Device { get; }

        /// <summary>
        /// Has the status file been uploaded from the device?
        /// </summary>
        bool IsStatusFileUploaded { get; }

        /// <summary>
        /// Creates an SML and returns it as a byte array.
        /// </summary>
        /// <param name="crc">
        /// OUT: The generated file CRC.
        /// </param>
        /// <param name="saveToDisk">
        /// If true, the generated SML is saved to disk on a separate thread.
        /// </param>
        /// <returns>
        /// The SML file as a byte array.
        /// </returns>
        byte[] CreateSmlByteArray(out uint crc, bool saveToDisk = false);
        
        /// <summary>
        /// Deletes the file on the device using the given <paramref name="settings">settings.</paramref>
        /// </summary>
        /// <param name="settings">
        /// The file settings used to attempt and check the deletion of the file.
        /// </param>
        bool DeleteFile(ISmlFileSettings settings);
        
        /// <summary>
        /// Downloads the previously created SML file to the device using the given <paramref name="settings">settings.</paramref>
        /// </summary>
        FileDownloadStatus DownloadToDevice(ISmlFileSettings settings);

        /// <summary>
        /// Gets the result of the status file. If it exists.
        /// </summary>
        SmlProcessingResult? GetStatusFileDownloadResult(ISmlFileSettings settings);
    }
}

using FenveZa.OfflineCyclicData.Devices;
using System;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Files
{
    /// <summary>
    /// For creating, finding, sorting and ultimately deleting ISmlFileHandlers.
    /// </summary>
    public interface ISmlFileManager
    {
        /// <summary>
        /// Handlers are keyed by GUID, one per owner.
        /// </summary>
        IDictionary<Guid, ISmlFileHandler> ActiveHandlers { get; }

        /// <summary>
        /// Creates an SML file handler.
        /// </summary>
        /// <param name="device">
        /// The device to be associated with the SML file handler.
        /// </param>
        ISmlFileHandler CreateHandler(ILinkDevice device);

        /// <summary>
        /// Gets the handler associated with a particular device.
        /// </summary>
        /// <param name="device">
        /// The device to find the associated file handler.
        /// </param>
        ISmlFileHandler GetHandler(ILinkDevice device);
    }
}

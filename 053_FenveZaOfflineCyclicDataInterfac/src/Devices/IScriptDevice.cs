using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;

namespace FenveZa.OfflineCyclicDataInterfaces.Python.Devices
{
    /// <summary>
    /// This interface describes the functionality of the device instances.
    /// </summary>
    public interface IScriptDevice
    {
        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        object name { get; }

        /// <summary>
        /// Gets the device's CRC.
        /// </summary>
        object crc { get; }

        /// <summary>
        /// Gets the array of all the links to or from the device.
        /// </summary>
        object links { get; }

        /// <summary>
        /// Gets the number of links to or from the device.
        /// </summary>
        int LinksCount { get; }

        /// <summary>
        /// Gets a description of the online status of the device.
        /// </summary>
        object OnlineLinkInfo { get; }

        /// <summary>
        /// Gets the underlying device to which this interface applies.
        /// </summary>
        ILinkDevice GetLinkDevice();

        /// <summary>
        /// Gets whether the device is a coupler.
        /// </summary>
        bool IsCoupler { get; }


        /// <summary>
        /// Assigns the device's real-time Ethernet address.
        /// </summary>
        void SetRTEthernetAddress();
    }
}

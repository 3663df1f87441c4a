using System;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Interface representing versionioning information for a DUP device
    /// </summary>
    public interface IDeviceVersion
    {
        /// <summary>
        /// Gets the version summary.
        /// </summary>
        /// <value>The version summary.</value>
        string VersionSummary { get; }
        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        Version Version { get; }
        /// <summary>
        /// Gets the user program image id.
        /// </summary>
        /// <value>The user program image id.</value>
        int UserProgramImageId { get; }
        /// <summary>
        /// Gets the packed version.
        /// </summary>
        /// <value>The packed version.</value>
        uint PackedVersion { get; }
        /// <summary>
        /// Gets the device description id.
        /// </summary>
        /// <value>The device description id.</value>
        string DeviceDescriptionId { get; }
    }
}

using System;

namespace FenveZa.OfflineCyclicDataInterfaces.Python.Devices
{
    /// <summary>
    /// Describes one I/O module found under a coupler.
    /// </summary>
    public interface IScriptIoModule
    {
        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the module's device type.
        /// </summary>
        string[] Type { get; }

        /// <summary>
        /// Gets or sets the number of channels in this device.
        /// </summary>
        int Channels { get; set; }

        /// <summary>
        /// Gets the description of the device.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Identifies the device type of the module.
        /// </summary>
        Guid DeviceId { get; }

        /// <summary>
        /// Position of the module under its coupler.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// The same position in text form.
        /// </summary>
        string IndexString { get; }
    }
}

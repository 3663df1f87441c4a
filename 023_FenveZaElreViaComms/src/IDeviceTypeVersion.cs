namespace FenveZa.ElreVia.Comms
{
    using ElreVia.Comms;

    /// <summary>
    /// Represents a device type and version.
    /// </summary>
    public interface IDeviceTypeVersion
    {
        /// <summary>
        /// Gets the device version.
        /// </summary>
        IDeviceVersion DeviceVersion { get; }

        /// <summary>
        /// Gets the product id.
        /// </summary>
        int ProductId { get; }

        /// <summary>
        /// Gets the derivative.
        /// </summary>
        int Derivative { get; }

        /// <summary>
        /// Gets the module id.
        /// </summary>
        int ModuleId { get; }
    }
}

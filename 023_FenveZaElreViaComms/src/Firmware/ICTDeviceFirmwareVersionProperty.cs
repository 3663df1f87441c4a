namespace FenveZa.ElreVia.Comms.Firmware
{
    using _3S.ElreVia.Core.Objects;
    using ElreVia.Comms;

    /// <summary>
    /// Represents an CTrl IForceDevice Firmware Version interface.
    /// </summary>
    public interface ICTDeviceFirmwareVersionProperty : IObjectProperty
    {
        /// <summary>
        /// Gets or sets the last connected firmware version.
        /// </summary>
        string LastConnectedDeviceFw { get; set; }

        /// <summary>
        /// Gets a device version formed from data held by this property.
        /// </summary>
        /// <returns>A device version object containing data from this property.</returns>
        IDeviceVersion GetDeviceVersion();
    }
}

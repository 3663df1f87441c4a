namespace FenveZa.ElreVia.Comms.Firmware
{
    using _3S.ElreVia.DeviceObject;
    using FenveZa.ElreVia.Comms;

    /// <summary>
    /// Firmware helper interface.
    /// </summary>
    public interface ICTFirmwareHelper
    {
        /// <summary>
        /// Identifys the firmware version on the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The firmware version.</returns>
        IDeviceVersion QueryConnectedFirmwareVersion(IDeviceObject device);
    }
}

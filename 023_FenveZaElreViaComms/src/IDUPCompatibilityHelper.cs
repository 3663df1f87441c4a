namespace FenveZa.ElreVia.Comms
{
    using _3S.ElreVia.DeviceObject;
    using CommsServer;

    /// <summary>
    /// Provides functionality to determine actual firmware and hardware version support on target devices.
    /// </summary>
    /// <remarks>
    /// Under normal operation connected GT8 devices will return a reported firmware version of 0 when either the version is too old, or the hardware is old, regardless
    /// of hardware version (rev one can actually have a higher firmware version reported). This class use a set of rules to identify if these circumstances apply, and
    /// resolve the firmware to their known actual values.
    /// </remarks>
    public interface IDUPCompatibilityHelper
    {
        /// <summary>
        /// Determines if the device supplied is a gt8 hardware version 2.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// True if the device supplied is a hardware version 2 device.
        /// False otherwise.
        /// </returns>
        bool IsGT8HwV2Device(IDeviceObject device);

        /// <summary>
        /// Gets the corrected online firmware version.
        /// </summary>
        /// <param name="projectDevice">The project device.</param>
        /// <returns>
        /// Device type and version structure.
        /// </returns>
        IDeviceTypeVersion GetOnlineFirmwareVersion(IDeviceObject projectDevice);

        /// <summary>
        /// Gets the corrected online firmware version.
        /// </summary>
        /// <param name="address">The device's address.</param>
        /// <returns>
        /// Device type and version structure.
        /// </returns>
        IDeviceTypeVersion GetOnlineFirmwareVersion(ICTDeviceAddress address);

        /// <summary>
        /// Determines whether the firmware version on the connected device is valid for the device.
        /// Valid will be less than or equal to compiled DUP version.
        /// If incompatible, makes use of the online services interface to create a nga path
        /// to the slot device and read its firmware version.
        /// </summary>
        /// <param name="projectDevice">The project device.</param>
        /// <param name="dupVersionInfo">Describes the compiled DUP version.</param>
        /// <returns>True if compatible, false otherwise.</returns>
        bool IsCompatibleFirmwareVersion(IDeviceObject projectDevice, out IDeviceTypeVersion dupVersionInfo);

        /// <summary>
        /// Determines whether the hardware version on the connected device is compatible with the device.
        /// </summary>
        /// <param name="projectDevice">The project device.</param>
        /// <param name="identified">Device was identifiable by the hardware identification system.</param>
        /// <param name="onlineChecked">Device was checked, cannot be true if <paramref name="identified"/> is false.</param>
        /// <param name="hwIdent">Resultant hardware information, only valid if checked is true.</param>
        /// <returns>True if compatible, false otherwise.</returns>
        bool IsCompatibleHardwareVersion(IDeviceObject projectDevice, out bool identified, out bool onlineChecked, out HardwareIdentifier hwIdent);

        /// <summary>
        /// Gets the hardware revision that is appropriate for a given device, protocol and address.
        /// </summary>
        /// <param name="protocol">The protocol the device address will be serviced through.</param>
        /// <param name="address">The address being used.</param>
        /// <param name="isElevator">Indicates if the device supplied is an elevator device.</param>
        /// <param name="isGT8">A value indicating if the device calling is a GT8 device.</param>
        /// <param name="hwIdent">Resultant hardware information.</param>
        /// <returns>The expected hardware revision, or null if not applicable.</returns>
        int? GetHardwareRevisionRequired(Protocol protocol, CommsAddress address, bool isElevator, bool isGT8, out HardwareIdentifier hwIdent);

        /// <summary>
        /// Gets the hardware identifier based on the device address specified.
        /// </summary>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <param name="isElevator">
        /// Indicates if the device supplied is an elevator device.
        /// </param>
        /// <param name="isGT8">
        /// A value indicating if the device calling is a GT8 device.
        /// </param>
        /// <returns>
        /// The <see cref="HardwareIdentifier"/> for the <paramref name="address"/> specified.
        /// </returns>
        HardwareIdentifier GetHardwareVersion(ICTDeviceAddress address, bool isElevator, bool isGT8);

        /// <summary>
        /// Gets the hardware identifier based on the device address specified.
        /// </summary>
        /// <param name="protocol">
        /// The protocol.
        /// </param>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <param name="isElevator">
        /// Indicates if the device supplied is an elevator device.
        /// </param>
        /// <param name="isGT8">
        /// A value indicating if the device calling is a GT8 device.
        /// </param>
        /// <returns>
        /// The <see cref="HardwareIdentifier"/> for the <paramref name="address"/> specified.
        /// </returns>
        HardwareIdentifier GetHardwareVersion(Protocol protocol, CommsAddress address, bool isElevator, bool isGT8);
    }
}

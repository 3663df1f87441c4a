using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// An interface for the RemoteAxisControllerManager object.
    /// </summary>
    public interface IRemoteAxisControllerManager
    {
        /// <summary>
        /// EventHandler for automatically adding the Axis Controller to a device.
        /// </summary>
        event EventHandler<AxisControllerAutoEnableEventArgs> ControllerAutoEnableChange;

        /// <summary>
        /// Determines if a device is an axis controller.
        /// </summary>
        /// <param name="device">The device to test.</param>
        /// <returns>True if the device has the ability to provide the axis controller object, called "Host".
        ///          False if it doesn't.</returns>
        bool IsAxisController(IDeviceObject device);

        /// <summary>
        /// Determines if a device is an axis controller, based on its identification.
        /// </summary>
        /// <param name="ident">The device identification to test.</param>
        /// <returns>True if the device has the ability to provide the axis controller object, called "Host".
        ///          False if it doesn't.</returns>
        bool IsAxisController(IDeviceIdentification ident);

        /// <summary>
        /// Get the axis controller for the device.
        /// </summary>
        /// <param name="primaryMonitoredObject">The monitored device.</param>
        /// <returns>The "Host" device, or null if it's not configured.</returns>
        IDeviceObject GetRemoteAxisController(Guid primaryMonitoredObject);

        /// <summary>
        /// Determine if the device has the axis controller object and if it's enabled.
        /// </summary>
        /// <param name="device">The monitored device.</param>
        /// <param name="controller">The axis controlelr object, or null if it's not configured .</param>
        /// <param name="enabled">Heartbeat is enabled/disabled. True if it is enabled, false if it is disabled.</param>
        /// <returns>True if the monitored device has the Host device contained in the object tree.
        ///          False is monitored device doesn't contain the Host device.</returns>
        bool HasAxisController(IDeviceObject device, out IDeviceObject controller, out bool enabled);

        /// <summary>
        /// Determine if the device has the axis controller object and if it's enabled.
        /// </summary>
        /// <param name="device">The monitored device.</param>
        /// <param name="controller">The axis controlelr object, or null if it's not configured .</param>
        /// <param name="enabled">Heartbeat is enabled/disabled. True if it is enabled, false if it is disabled.</param>
        /// <returns>True if the monitored device has the Host device contained in the object tree.
        ///          False is monitored device doesn't contain the Host device.</returns>
        bool HasAxisController(Guid device, out IDeviceObject controller, out bool enabled);

        /// <summary>
        /// Determine if the Host device can be added to this device, based on the primary device hardware identification.
        /// </summary>
        /// <param name="parent">The object that will host the Host device.</param>
        /// <returns>True if Host can be added to the device, false if it cannot.</returns>
        bool CanAddController(IObject parent);

        /// <summary>
        /// If the Remote AxisController supports its own InitImplementation block,
        /// true is returned. Otherwise false is returned.
        /// </summary>
        /// <param name="remoteAxisController">The remote axis controller</param>
        /// <returns>If supported, returns the InitImplementation block, otherwise
        /// returns string.Empty</returns>
        string GenerateInitImplementationBlock(IDeviceObject remoteAxisController);
    }
}

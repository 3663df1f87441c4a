namespace FenveZa.ElreVia.Comms.Address
{
  using System;
  using System.Net;
  using _3S.ElreVia.DeviceObject;
  using CommsServer;

  /// <summary>
  /// Contains addressing logic.
  /// </summary>
  public interface IAutoAddressHelper
  {
    /// <summary>
    /// Gets the default IP address used by unidentified GT8/GT9 devices
    /// </summary>
    IPAddress DefaultIpAddress { get; }

    /// <summary>
    /// Converts a valid comms address to an IP address.
    /// </summary>
    /// <param name="address">The address to convert.</param>
    /// <returns>The IP address.</returns>
    IPAddress ConvertToIpAddress(CommsAddress address);

    /// <summary>
    /// Converts a valid ip address to a comms address.
    /// </summary>
    /// <param name="address">The address to convert.</param>
    /// <param name="slot">The slot the ip address resides in.</param>
    /// <returns>The comms address.</returns>
    CommsAddress ConvertToCommsAddress(IPAddress address, int slot);

    /// <summary>
    /// Gets the next IForceDevice address.
    /// </summary>
    /// <param name="device">The parent device.</param>
    /// <returns>The next valid address.</returns>
    ICTDeviceAddress GetNextAddress(IDeviceObject device);

    /// <summary>
    /// Set the slot address for the device specified in the project.
    /// Usually used as helper function for when a device is added to a project.
    /// </summary>
    /// <param name="projectHandle">The handle of the project</param>
    /// <param name="objectGuid">The GUID of the device in the project</param>
    void SetSlotAddress(int projectHandle, Guid objectGuid);

    /// <summary>
    /// Set the slot address for the device specified in the project.
    /// Usually used as helper function for when a device is added to a project.
    /// </summary>
    /// <param name="projectHandle">The handle of the project</param>
    /// <param name="objectGuid">The GUID of the device in the project</param>
    /// <param name="parentAddress">Optionally provide the parent's address.</param>
    void SetSlotAddress(int projectHandle, Guid objectGuid, ICTDeviceAddress parentAddress);

    /// <summary>
    /// Called after the add operation in the deviceTreeEditor_DragOver() event.
    /// This event will trigger before deviceTreeEditor_DragDrop.
    /// At this point in the event system, the IForceDevice item has been added to the device tree.
    /// Must ensure the both the address and device name of the slot is updated at this point.
    /// </summary>
    /// <param name="projectHandle">The project handle.</param>
    /// <param name="slotDeviceId">The slot id.</param>
    /// <param name="slotAddress">The slot's address.</param>
    void SetParentDriveAddress(int projectHandle, Guid slotDeviceId, ICTDeviceAddress slotAddress);
  }
}

namespace FenveZa.ElreVia.Comms.Address
{
  using _3S.ElreVia.DeviceObject;

  /// <summary>
  /// Presents ctrlNgaAddress change user interface.
  /// </summary>
  public interface IAddressChangeWindow
  {
    /// <summary>
    /// Shows the ctrlNgaAddress change user interface.
    /// </summary>
    /// <param name="device">Device to update address of.</param>
    /// <returns>True if changed, false otherwise, null if cancelled.</returns>
    bool? ShowDialog(IDeviceObject device);

    /// <summary>
    /// Shows the ctrlNgaAddress change user interface.
    /// </summary>
    /// <param name="owner">Owning window.</param>
    /// <param name="device">Device to update address of.</param>
    /// <returns>True if changed, false otherwise, null if cancelled.</returns>
    bool? ShowDialog(object owner, IDeviceObject device);
  }
}

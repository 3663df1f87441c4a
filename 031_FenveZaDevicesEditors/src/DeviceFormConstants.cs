namespace FenveZa.Devices.Editors
{
  /// <summary>
  /// Dialog modes; edit is 0 and add is 1, so they line up with false and true when a flag is
  /// stored as a number.
  /// </summary>
  public abstract class DeviceFormConstants
  {
    public static readonly int MODE_EDIT_DEVICE = 0;//Equal false;
    public static readonly int MODE_ADD_DEVICE = 1;//Equal true;
  }
}

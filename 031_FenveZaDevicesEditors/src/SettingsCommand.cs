/*
 * Command numbers 1 to 5 for getting and setting integer and string values and for removing a key.
 */
namespace FenveZa.Devices.Editors
{
  abstract class SettingsCommand
  {
    public const ushort SRV_GET_INT_VALUE = 1;
    public const ushort SRV_SET_INT_VALUE = 2;
    public const ushort SRV_GET_STRING_VALUE = 3;
    public const ushort SRV_SET_STRING_VALUE = 4;
    public const ushort SRV_REMOVE_KEY = 5;
  }
}

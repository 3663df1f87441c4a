/*
 * Tag numbers 0x0010 to 0x0013 for the component, key, integer value and string value.
 */
namespace FenveZa.Devices.Editors
{
  abstract class DataTag
  {
    public const ushort TAG_COMPONENT = 0x0010;
    public const ushort TAG_KEY = 0x0011;
    public const ushort TAG_INT_VALUE = 0x0012;
    public const ushort TAG_STRING_VALUE = 0x0013;
  }
}

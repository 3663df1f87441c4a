/*
 * Tag numbers for the settings requests to get, set and remove values, and for their responses.
 * Every request tag has the value 129 and every response tag has the value 1.
 */
namespace FenveZa.Devices.Editors
{
  abstract class ComplexTag
  {
    //Settings
    public const ushort TAG_GET_INT_VALUE = 129;
    public const ushort TAG_GET_INT_RESPONSE = 1;
    public const ushort TAG_SET_INT_VALUE = 129;
    public const ushort TAG_SET_INT_RESPONSE = 1;
    public const ushort TAG_GET_STRING_VALUE = 129;
    public const ushort TAG_GET_STRING_RESPONSE = 1;
    public const ushort TAG_SET_STRING_VALUE = 129;
    public const ushort TAG_SET_STRING_RESPONSE = 1;
    public const ushort TAG_REMOVE_KEY = 129;
    public const ushort TAG_REMOVE_KEY_RESPONSE = 1;
  }
}

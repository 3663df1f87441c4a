/*
 * Byte order in one byte: Motorola (big-endian) is 0, Intel (little-endian) is 1, Unknown is 0xFF.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    public enum ByteOrder : byte
    {
        Motorola = 0x0,
        Intel = 0x1,
        Unknown = 0xFF
    }
}

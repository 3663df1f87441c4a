/*
 * Converts a pair of GUIDs to and from one 64-character hex string: the 16 bytes of the code GUID,
 * then the 16 bytes of the data GUID, with two hex digits per byte. The bytes come from
 * Guid.ToByteArray, whose first three fields are little-endian, so the text does not follow
 * Guid.ToString order. Parsing passes the bytes back through the Guid byte-array constructor,
 * which makes the two directions round-trip.
 */
using System;
using System.Text;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class ChecksumHelper
    {
        public static string HexStringForLmmGuids(this Guid codeGuid, Guid dataGuid)
        {
            var builder = new StringBuilder(64);
            foreach (var b in codeGuid.ToByteArray())
            {
                // Output is always uppercase, while parsing accepts either case.
                builder.AppendFormat("{0:X2}", b);
            }
            foreach (var b in dataGuid.ToByteArray())
            {
                builder.AppendFormat("{0:X2}", b);
            }

            return builder.ToString();
        }

        public static void LmmGuidsForHexString(this string hexString, out Guid codeGuid, out Guid dataGuid)
        {
            if (hexString == null)
            {
                throw new ArgumentNullException(nameof(hexString));
            }
            // Exactly 32 hex digits per GUID are required, and input of any other length is
            // rejected before parsing starts.
            if (hexString.Length != 64)
            {
                throw new ArgumentException($"String length {hexString.Length} != 64", nameof(hexString));
            }

            var bytes = new byte[16];
            for (var i = 0; i < 16; i++)
            {
                bytes[i] = FromHex(hexString, 2 * i);
            }

            codeGuid = new Guid(bytes);
            for (var i = 0; i < 16; i++)
            {
                // Offset 32 skips the characters of the code GUID.
                bytes[i] = FromHex(hexString, 2 * i + 32);
            }

            dataGuid = new Guid(bytes);
        }

        private static byte FromHex(string str, int index)
        {
            // The earlier character is the high nibble: "A7" gives 10 << 4 | 7 = 0xA7.
            return checked((byte)((FromHex(str[index]) << 4) | (FromHex(str[index + 1]) << 0)));
        }

        private static byte FromHex(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return checked((byte)(c - '0' + 0));
            }
            else if (c >= 'A' && c <= 'F')
            {
                return checked((byte)(c - 'A' + 10));
            }
            else if (c >= 'a' && c <= 'f')
            {
                return checked((byte)(c - 'a' + 10));
            }
            else
            {
                // Any non-hex character, such as a space or a dash, stops parsing with this
                // exception.
                throw new ArgumentOutOfRangeException($"Char 0x{(int)c:X4} is not a valid hex digit!");
            }
        }

        public class CheckSumException : FormatException
        {
            public CheckSumException()
            {
            }

            public CheckSumException(string message) : base(message)
            {
            }

            public CheckSumException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
    }
}

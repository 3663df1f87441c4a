/*
 * Extension helpers for certificate thumbprints: turning a hex string into bytes, and comparing
 * two thumbprints without regard to letter case.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Authentication;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public static class CertHelpers
    {
        /// <summary>
        /// Convert a thumprint (hex) string to a byte array
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] FingerPrintToBinary(this string hexString)
        {
            // Each two hex digits make one byte, so "0AFF" yields {0x0A, 0xFF}; the integer
            // division drops an odd trailing digit.
            var bytes = new byte[hexString.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hexString.Substring(i * 2, 2), NumberStyles.HexNumber);
            }

            return bytes;
        }


        public static bool ThumbprintEqual(this string thumbprint1, string thumbprint2)
        {
            // Two nulls compare equal; a null against a non-null compares unequal.
            if (thumbprint1 == null || thumbprint2 == null) return thumbprint1 == thumbprint2;
            return string.Equals(thumbprint1, thumbprint2, StringComparison.OrdinalIgnoreCase);
        }
    }
}

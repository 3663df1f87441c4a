/*
 * Encodes a 48-byte SHA-384 hash as URL-safe Base64 text: standard Base64 encoding, then '+'
 * becomes '-' and '/' becomes '_'.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    // https://tools.ietf.org/html/rfc4648#section-5

    internal static class Base64Url
    {
        public static string EncodeSha384Hash(this byte[] data)
        {
            System.Diagnostics.Trace.Assert(data.Length == 48);

            var base64chars = new char[64];
            // 48 bytes are 16 groups of three bytes, which gives exactly 64 characters with no '='
            // padding, so the buffer is filled completely.
            System.Diagnostics.Trace.Assert(Convert.ToBase64CharArray(data, 0, data.Length, base64chars, 0) == base64chars.Length);
            for (int i = 0; i < base64chars.Length; i++)
            {
                var ch = base64chars[i];
                if (ch == '+') base64chars[i] = '-';
                if (ch == '/') base64chars[i] = '_';
            }
            return new string(base64chars);
        }
    }
}

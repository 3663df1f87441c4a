/*
 * Converts a 64-bit node id to a dotted hex address starting with CA56, and parses it back. Each
 * group holds 16 bits as four hex digits, with the least significant group first.
 */
using System;
using System.Text;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class NodeIdAddressHelper
    {
        public static string ToNodeIdBasedAddress(this long nodeId)
        {
            // The cast to ulong makes the right shift fill with zeros, so negative ids end after
            // four groups.
            var nodeIdHex = (ulong)nodeId;

            var builder = new StringBuilder(24);
            builder.Append("CA56");
            // The Length == 4 test forces one group for id 0, giving CA56.0000. Id 0x12345 gives
            // CA56.2345.0001.
            while (nodeIdHex > 0 || builder.Length == 4)
            {
                var current = (ushort) (nodeIdHex & 0xffff);
                builder.AppendFormat(".{0:X4}", current);
                nodeIdHex >>= 16;
            }

            return builder.ToString();
        }

        public static long ParseNodeIdBasedAddress(this string address)
        {
            if (address == null || !address.StartsWith("CA56.", StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("No ZALDETOR Address!");
            }

            // At most five parts are allowed: the prefix plus four groups, which covers 64 bits.
            var hexValues = address.Split('.');
            if (hexValues.Length > 5)
            {
                throw new FormatException("No ZALDETOR Address!");
            }

            ulong nodeNum = 0;
            // We assume the first value is the CA56 representing the Elrevia namespace so it is not relevant to parse...
            for (int i = 0; i < hexValues.Length - 1; i++)
            {
                var current = ushort.Parse(hexValues[i + 1], System.Globalization.NumberStyles.HexNumber);
                // Group i is shifted left by 16*i to undo the low-first order, so CA56.2345.0001
                // parses back to 0x12345. A group that is not hex or exceeds FFFF makes
                // ushort.Parse throw.
                nodeNum |= (ulong) current << (16 * i);
            }

            return (long) nodeNum;
        }
    }
}

// Stand-in for the host platform: packs an editor position (48 bits) and an offset into it (16 bits) into one position.
namespace _3S.ElreVia.Utilities
{
    public static class PositionHelper
    {
        public static long CombinePosition(long nPosition, short nOffset) => (nPosition & 0xFFFFFFFFFFFFL) | ((long)(ushort)nOffset << 48);

        public static void SplitPosition(long nCombined, out long nPosition, out short nOffset)
        {
            nPosition = nCombined & 0xFFFFFFFFFFFFL;
            nOffset = (short)(ushort)((ulong)nCombined >> 48);
        }
    }
}

// Stand-in for the host platform: a text position (start and length) as one number, as the property view keeps it.
namespace _3S.ElreVia.Controls.Controls
{
    public static class ControlPositionHelper
    {
        /// <summary>The start in the upper 32 bits, the length in the lower.</summary>
        public static long CombinePosition(int nStart, int nLength) => ((long)nStart << 32) | (uint)nLength;

        public static void SplitPosition(long lPosition, out int nStart, out int nLength)
        {
            nStart = (int)(lPosition >> 32);
            nLength = (int)(lPosition & 0xFFFFFFFF);
        }
    }
}

// Stand-in for the host platform: bit fields of integers and byte order.
namespace _3S.ElreVia.Utilities
{
    public static class BitHelper
    {
        /// <summary>The nLen bits from bit nPos on.</summary>
        public static uint GetBits(uint ui, int nPos, int nLen) => (ui >> nPos) & Mask(nLen);

        public static uint GetBit(uint ui, int nPos) => (ui >> nPos) & 1;

        public static byte GetBit(byte by, int nPos) => (byte)((by >> nPos) & 1);

        /// <summary>Sets the nLen bits from bit nPos on to the low bits of uiValue.</summary>
        public static void SetBits(ref uint ui, int nPos, int nLen, uint uiValue) =>
            ui = (ui & ~(Mask(nLen) << nPos)) | ((uiValue & Mask(nLen)) << nPos);

        public static void SetBit(ref uint ui, int nPos, bool bSet) => SetBits(ref ui, nPos, 1, bSet ? 1u : 0u);

        public static ushort Swap(ushort us) => (ushort)((us << 8) | (us >> 8));

        public static int Swap(int n) => (int)Swap((uint)n);

        public static uint Swap(uint ui) => (ui << 24) | ((ui & 0xFF00) << 8) | ((ui >> 8) & 0xFF00) | (ui >> 24);

        public static ulong Swap(ulong ul) => ((ulong)Swap((uint)ul) << 32) | Swap((uint)(ul >> 32));

        public static void Swap(ref uint ui) => ui = Swap(ui);

        public static void Swap(ref ulong ul) => ul = Swap(ul);

        /// <summary>The 32-bit value of the two halves.</summary>
        public static uint MakeLong(ushort usLow, ushort usHigh) => ((uint)usHigh << 16) | usLow;

        public static ushort LoWord(uint ui) => (ushort)ui;

        public static ushort HiWord(uint ui) => (ushort)(ui >> 16);

        private static uint Mask(int nLen) => nLen >= 32 ? uint.MaxValue : (1u << nLen) - 1;
    }
}

// Stand-in for the host platform: the 64 bits of a value seen as one integer, two words, a byte or
// a floating-point number (little-endian: part 0 is the lowest).
using System.Runtime.InteropServices;

namespace _3S.ElreVia.Utilities
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Int64Union
    {
        [FieldOffset(0)] public long m_long;
        [FieldOffset(0)] public ulong m_ulong;
        [FieldOffset(0)] public double m_double;
        [FieldOffset(0)] public float m_float;
        [FieldOffset(0)] public int m_int0;
        [FieldOffset(4)] public int m_int1;
        [FieldOffset(0)] public uint m_uint0;
        [FieldOffset(4)] public uint m_uint1;
        [FieldOffset(0)] public byte m_byte0;

        /// <summary>All bits zero.</summary>
        public static Int64Union Empty() => new Int64Union();
    }
}

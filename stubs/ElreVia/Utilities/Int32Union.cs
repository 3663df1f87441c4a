// Stand-in for the host platform: the bytes, halves and whole of a 32-bit value in one place
// (little endian: m_byte0 and m_ushort0 are the low parts).
using System.Runtime.InteropServices;

namespace _3S.ElreVia.Utilities
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Int32Union
    {
        [FieldOffset(0)] public uint m_uint;
        [FieldOffset(0)] public int m_int;
        [FieldOffset(0)] public float m_float;
        [FieldOffset(0)] public ushort m_ushort0;
        [FieldOffset(2)] public ushort m_ushort1;
        [FieldOffset(0)] public short m_short0;
        [FieldOffset(2)] public short m_short1;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;
        [FieldOffset(2)] public byte m_byte2;
        [FieldOffset(3)] public byte m_byte3;
    }
}

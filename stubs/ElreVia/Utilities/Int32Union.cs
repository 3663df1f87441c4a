// Stand-in for the host platform: the 32 bits of a value seen as one integer, two halves, four
// bytes or a float (little-endian: part 0 is the lowest).
using System;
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

        /// <summary>All bits zero.</summary>
        public static Int32Union Empty() => new Int32Union();

        /// <summary>The value of the first four bytes (the lowest first).</summary>
        public void SetBytes(byte[] bytes) => m_uint = BitConverter.ToUInt32(bytes, 0);

        /// <summary>Writes the four bytes (the lowest first) into the array.</summary>
        public void GetBytes(byte[] bytes) => ToArray(0, bytes);

        /// <summary>Writes the four bytes (the lowest first) into the array at the index.</summary>
        public void ToArray(int nIndex, byte[] bytes) => BitConverter.GetBytes(m_uint).CopyTo(bytes, nIndex);
    }
}

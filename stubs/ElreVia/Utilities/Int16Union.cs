// Stand-in for the host platform: a 16-bit value and its bytes in the byte order of this machine.
using System.Runtime.InteropServices;

namespace _3S.ElreVia.Utilities
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Int16Union
    {
        [FieldOffset(0)] public ushort m_ushort;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;

        /// <summary>Writes the bytes, m_byte0 first, to the array from nIndex on.</summary>
        public void ToArray(int nIndex, byte[] by)
        {
            by[nIndex] = m_byte0;
            by[nIndex + 1] = m_byte1;
        }
    }
}

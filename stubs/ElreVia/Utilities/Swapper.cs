// Stand-in for the host platform: reverses the bytes of values for a target of the other byte order.
namespace _3S.ElreVia.Utilities
{
    public class Swapper
    {
        private readonly bool _bSwap;

        /// <summary>bSwap: the target's byte order is not this machine's (big-endian, Motorola).</summary>
        public Swapper(bool bSwap)
        {
            _bSwap = bSwap;
        }

        public ushort Swap(ushort value) => _bSwap ? (ushort)((value >> 8) | (value << 8)) : value;

        public uint Swap(uint value) => _bSwap ? ((value >> 24) | ((value >> 8) & 0xFF00u) | ((value << 8) & 0xFF0000u) | (value << 24)) : value;

        public int Swap(int value) => unchecked((int)Swap((uint)value));
    }
}

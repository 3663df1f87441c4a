/*
 * Reverses the bytes of 16-, 32- and 64-bit integers when built for Motorola order, and returns
 * them unchanged for Intel order. Signed overloads reinterpret their bits as unsigned and reuse
 * the unsigned swap.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public class Swapper
    {
        private readonly bool _bSwap;

        public Swapper(bool bMotorolaByteOrder)
        {
            _bSwap = bMotorolaByteOrder;
        }

        public static readonly Swapper Motorola = new Swapper(true);

        public static readonly Swapper Intel = new Swapper(false);

        public short Swap(short s)
        {
            return _bSwap ? (short)Swap((ushort)s) : s;
        }

        public ushort Swap(ushort us)
        {
            // For example, 0x1234 becomes 0x3412.
            return _bSwap ? (ushort)(((us & 0x00FF) << 8) | ((us >> 8) & 0x00FF)) : us;
        }

        public int Swap(int n)
        {
            return _bSwap ? (int)Swap((uint)n) : n;
        }

        public uint Swap(uint ui)
        {
            if (!_bSwap) return ui;
            uint result = 0;
            for (int i = 0; i < 4; ++i)
            {
                // Each pass shifts the result left and appends the lowest remaining byte, so
                // 0x11223344 ends up as 0x44332211.
                result = (result << 8) | (ui & 0x000000FF);
                ui >>= 8;
            }
            return result;
        }

        public long Swap(long l)
        {
            return _bSwap ? (long)Swap((ulong)l) : l;
        }

        public ulong Swap(ulong ul)
        {
            if (!_bSwap) return ul;
            ulong result = 0;
            for(int i = 0; i < 8; ++i)
            {
                result = (result << 8) | (ul & 0x00000000000000FF);
                ul >>= 8;
            }
            return result;
        }        
    }
}

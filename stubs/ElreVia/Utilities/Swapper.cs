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
    }
}

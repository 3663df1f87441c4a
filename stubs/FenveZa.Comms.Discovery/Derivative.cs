// Stand-in for the maker's network discovery library: the derivatives of a drive family that the
// program tells apart.
namespace FenveZa.Comms.Discovery
{
    public enum Derivative : uint
    {
        /// <summary>The DC050 derivative (its hardware revision is read with the safety parameter).</summary>
        DC050 = 50,
    }
}

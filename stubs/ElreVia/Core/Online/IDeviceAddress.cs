// Stand-in for the host platform: the address of a device the online layer connects to.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceAddress : System.ICloneable, System.IComparable
    {
        /// <summary>The number of address components (0: empty).</summary>
        int Length { get; }

        /// <summary>Whether the address is a proper prefix of the other.</summary>
        bool IsAncestorOf(IDeviceAddress address);

        void SetAddress(string stAddress);
    }
}

// Stand-in for the host platform: the address of a device the online layer connects to.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceAddress
    {
        void SetAddress(string stAddress);
    }
}

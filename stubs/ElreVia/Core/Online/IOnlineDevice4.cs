// Stand-in for the host platform: a device connection that tells the address it uses.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice4 : IOnlineDevice3
    {
        /// <summary>The address the connection uses.</summary>
        IDeviceAddress GetDeviceAddressInUse();
    }
}

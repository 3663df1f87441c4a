// Stand-in for the host platform: one version of the OnlineDevice interface: a disconnect that does
// not wait for the device.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice11 : IOnlineDevice10
    {
        void ForceDisconnect();
    }
}

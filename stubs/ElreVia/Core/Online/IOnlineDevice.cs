// Stand-in for the host platform: the connection to a device.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice
    {
        bool IsConnected { get; }

        event AfterDeviceLoginEventHandler AfterDeviceLogin;

        event AfterDeviceLogoutEventHandler AfterDeviceLogout;
    }

    public delegate void AfterDeviceLoginEventHandler(object sender, OnlineEventArgs e);

    public delegate void AfterDeviceLogoutEventHandler(object sender, OnlineEventArgs e);
}

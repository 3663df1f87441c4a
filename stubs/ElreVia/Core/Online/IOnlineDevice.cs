// Stand-in for the host platform: the connection to a device.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice
    {
        bool IsConnected { get; }

        void Disconnect();

        /// <summary>Connects to the device (as the user does).</summary>
        void Connect();

        event AfterDeviceLoginEventHandler AfterDeviceLogin;

        event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        /// <summary>A request of the device's service group and service, to be filled with tags.</summary>
        ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        /// <summary>Sends the request to the device and reads its answer.</summary>
        IServiceReader ExecuteService(IServiceWriter writer);

        System.IAsyncResult BeginExecuteService(IServiceWriter writer, System.AsyncCallback callback, object state);

        IServiceReader EndExecuteService(System.IAsyncResult asyncResult);

        /// <summary>The session the device gave this connection.</summary>
        int SessionId { get; }
    }

    public delegate void AfterDeviceLoginEventHandler(object sender, OnlineEventArgs e);

    public delegate void AfterDeviceLogoutEventHandler(object sender, OnlineEventArgs e);
}

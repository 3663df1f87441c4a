// Stand-in for the host platform: a gateway through which devices are reached.

namespace _3S.ElreVia.Core.Online
{
    public interface IGateway
    {
        System.Guid GatewayGuid { get; }

        string Name { get; set; }

        System.Guid DriverGuid { get; set; }

        /// <summary>The name of the gateway's driver.</summary>
        string DriverName { get; }

        IGatewayParams DriverParameters { get; set; }

        GatewayFlags Flags { get; set; }

        bool IsConnected { get; }

        void Connect();

        void Disconnect();

        IGatewayDriver Driver { get; }

        System.IAsyncResult BeginConnect(System.AsyncCallback callback, object state);

        void EndConnect(System.IAsyncResult asyncResult);

        /// <summary>Looks for the devices behind the gateway: each one found is reported to the
        /// device callback and kept in the gateway's cache of devices.</summary>
        System.IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, System.AsyncCallback callback, object state);

        void EndEnumDevices(System.IAsyncResult asyncResult);

        /// <summary>The devices found behind the gateway so far.</summary>
        ITargetDescription[] GetCachedDevices();

        void AddDeviceToCache(ITargetDescription targetDescription);

        void RemoveDeviceFromCache(ITargetDescription targetDescription);

        /// <summary>Forgets the devices the gateway has found, so that they are looked up again.</summary>
        void ClearDeviceCache();
    }
}

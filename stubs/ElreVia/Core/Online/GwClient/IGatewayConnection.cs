// Stand-in for the host platform: a connection to a gateway.
using System;

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public interface IGatewayConnection
    {
        IGatewayDriver Driver { get; }

        IGatewayParams DriverParams { get; }

        bool IsConnected { get; }

        IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);

        void EndConnect(IAsyncResult result);

        IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

        void EndDisconnect(IAsyncResult asyncResult);

        IChannel CreateChannel(IDeviceAddress address);

        IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

        void EndEnumDevices(IAsyncResult asyncResult);
    }
}

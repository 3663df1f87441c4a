using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    /// <summary>
    /// A channel to a PLC that the server opened through a gateway connection, with the server's answer.
    /// </summary>
    public class GatewayChannelEstablishedEventArgs : EventArgs
    {
        public GatewayChannelEstablishedEventArgs(Uri gatewayUrl, long plcId, ChannelHandle handle, OpenChannelResponse response)
        {
            GatewayUrl = gatewayUrl;
            PlcId = plcId;
            Handle = handle;
            Response = response;
        }

        public Uri GatewayUrl { get; }

        public long PlcId { get; }

        public ChannelHandle Handle { get; }

        public OpenChannelResponse Response { get; }
    }
}

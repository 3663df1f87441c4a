using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    /// <summary>
    /// A notification that the server pushed over a gateway connection, with the gateway it came from.
    /// </summary>
    public class GatewayNotificationEventArgs : EventArgs
    {
        public GatewayNotificationEventArgs(AbstractGatewayNotification notification, Uri gatewayUrl)
        {
            Notification = notification;
            GatewayUrl = gatewayUrl;
        }

        public AbstractGatewayNotification Notification { get; }

        public Uri GatewayUrl { get; }
    }
}

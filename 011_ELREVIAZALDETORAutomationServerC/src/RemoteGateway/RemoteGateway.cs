/*
 * Constants for the gateway tunnel web sockets: a public path and subprotocol for the API socket,
 * an internal pair for edge gateways, and Parameters holding the names used for the gateway id,
 * user and tenant values.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// Shared/internal types for the remote gateway.
    /// </summary>
    public static class RemoteGateway
    {
        public const string ApiGatewaySocketPath = "/api/ws/gateway";
        public const string GwTunnelWebSocketProtocol = "casgwtunnel.vendor.example";

        public const string InternalEdgeGatewaySocketPath = "/__internal/api/edge/gateway";
        public const string InternalEdgeGatewayWebSocketProtocol = "internal.casgwtunnel.vendor.example";

        public static class Parameters
        {
            public const string GatewayId = "GatewayId";
            public const string User = "User";
            public const string Tenant = "Tenant";
        }
    }
}

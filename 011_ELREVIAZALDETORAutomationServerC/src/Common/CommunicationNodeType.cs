namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public enum CommunicationNodeType
    {
        Unknown = 0,
        /// <summary>
        /// Numbers are explicit, so persisted values stay fixed when members are added.
        /// </summary>
        ElreviaEdgeGateway = 1,
        ElreviaGatewayV3 = 2,
        // The names the connector plug-in uses: an edge gateway (registered from the controller
        // it runs on), a gateway, and the server's own gateway.
        EdgeGateway = ElreviaEdgeGateway,
        Cds = ElreviaEdgeGateway,
        Gateway = ElreviaGatewayV3,
        Zaldetor = 3
    }
}

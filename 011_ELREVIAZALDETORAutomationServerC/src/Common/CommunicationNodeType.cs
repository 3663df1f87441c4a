namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public enum CommunicationNodeType
    {
        Unknown = 0,
        /// <summary>
        /// Numbers are explicit, so persisted values stay fixed when members are added.
        /// </summary>
        ElreviaEdgeGateway = 1,
        ElreviaGatewayV3 = 2
    }
}

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public enum CommunicationTransportProtocol
    {
        /// <summary>
        /// Members after Unknown take implicit values, so reordering them changes the stored
        /// numbers.
        /// </summary>
        Unknown = 0,
        ElreviaEdgeGateway,
        ElreviaGateway,
        Arti3,
        OpcUa,
        // The uplink of an edge gateway to the server.
        Http
    }
}

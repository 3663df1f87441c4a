namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// PlcId is read-only here because the gateway sets it, not the sender.
    /// </summary>
    public interface IDebugSessionMessage
    {
        /// <summary>
        /// This property is filled in by the gateway based on how the socket is created.
        /// </summary>
        long PlcId { get; }
    }
}

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// A request that always has a ChannelHandle value.
    /// </summary>
    public interface IChannelRequest
    {
        /// <summary>
        /// Return the handle for the channel.
        /// </summary>
        ChannelHandle ChannelHandle { get; }
    }
}

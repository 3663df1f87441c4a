/*
 * Closing a channel: the request names the handle, the final response carries a handle, and the
 * id-less notification carries no data at all.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class CloseChannelRequest : ChannelRequest<CloseChannelResponse>
    {
        public CloseChannelRequest(ChannelHandle handle) : base(handle) { }
    }

    public class CloseChannelResponse : AbstractFinalResponse
    {
        public ChannelHandle ChannelHandle { get; set; }
    }

    public class CloseChannelNotification : AbstractGatewayNotification
    {
        public CloseChannelNotification() { }
    }
}

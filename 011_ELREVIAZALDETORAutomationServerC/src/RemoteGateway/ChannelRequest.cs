/*
 * Base for requests aimed at one channel. The handle goes into JSON as a raw unsigned number under
 * the name ChannelHandle.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class ChannelRequest<TResponse> : AbstractRequestWithResponse<TResponse>, IChannelRequest
        where TResponse : AbstractFinalResponse
    {
        public ChannelRequest()
        { } // model binding ctor
        protected ChannelRequest(ChannelHandle handle) => ChannelHandle = handle;

        [Newtonsoft.Json.JsonIgnore]
        public ChannelHandle ChannelHandle { get; set; }
        [Newtonsoft.Json.JsonProperty(nameof(ChannelHandle))]
        public uint RawChannelHandle
        {
            // The round trip goes through Value only, so on the wire a handle is nothing but its
            // number.
            get => ChannelHandle.Value;
            set => ChannelHandle = new ChannelHandle(value);
        }
    }
}

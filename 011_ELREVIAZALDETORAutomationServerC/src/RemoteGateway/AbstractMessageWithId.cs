/*
 * Gives requests and responses a request id, which travels in JSON under the name RequestId as a
 * plain unsigned number.
 */
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class AbstractMessageWithId : AbstractGatewayMessage
    {
        [JsonIgnore]
        public RequestId RequestId { get; set; }
        [JsonProperty(nameof(RequestId))]
        public uint RequestIdRaw
        {
            get => RequestId.Value;
            set => RequestId = new RequestId(value);
        }
    }
}

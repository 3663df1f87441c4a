/*
 * Root of every gateway message, serialized opt-out. It announces the byte size of a binary
 * payload that is sent separately from the JSON.
 */
using Newtonsoft.Json;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    [JsonObject(MemberSerialization.OptOut)]
    public abstract class AbstractGatewayMessage
    {
        public int ExtraPayloadSize
        {
            get => ExtraPayload.Count;
            // When deserialized, this allocates a zeroed buffer of that length for the receiver to
            // fill; zero or negative means no payload.
            set => ExtraPayload = value > 0
                ? new ArraySegment<byte>(new byte[value])
                : default;
        }
        [JsonIgnore]
        public ArraySegment<byte> ExtraPayload;
    }
}

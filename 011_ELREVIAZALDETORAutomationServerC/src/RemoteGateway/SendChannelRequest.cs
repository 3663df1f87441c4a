/*
 * Request sending raw bytes over an open channel. The bytes travel as ExtraPayload, so
 * GatewayFrameSocket sends them as a binary frame after the JSON.
 */
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class SendChannelRequest : ChannelRequest<SimpleResponse>
    {
        public SendChannelRequest()
        { } // model binding ctor
        public SendChannelRequest(ChannelHandle handle, ArraySegment<byte> payload) : base(handle)
        {
            if (handle == ChannelHandle.Invalid)
                throw new ArgumentOutOfRangeException(nameof(handle), "invalid channel handle");
            ExtraPayload = payload;
        }
    }
}

using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// The buffer is reused for the next text frame, so copy any data you need to keep before
    /// reading again.
    /// </summary>
    public interface IIntermediaryGatewayFrameSocket : IWebSocket, IGatewayFrameSocket
    {
        /// <summary>
        /// A internal buffer of the last text frame received.
        /// DO NOT MODIFY THIS BUFFER.
        /// </summary>
        ArraySegment<byte> LastTextFrameBufferInternal { get; }
    }
}

/*
 * Frames gateway messages over a WebSocket. Each message goes out as a JSON frame, followed by one
 * binary frame when it announces an extra payload. Reading reverses this: the base reader parses
 * the JSON, whose ExtraPayloadSize setter allocates the buffer, and then the next frame is
 * received into that buffer and checked. The byte count of each received frame is recorded so that
 * the raw bytes of the last frame stay reachable through the intermediary interface.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using Newtonsoft.Json;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class GatewayFrameSocket : AbstractJsonFrameSocket<AbstractGatewayMessage>, IGatewayFrameSocket, IIntermediaryGatewayFrameSocket
    {
        private int _lastMessageSize;

        public GatewayFrameSocket(System.Net.WebSockets.WebSocket socket, int bufferSize = 65536)
            : base(socket, bufferSize)
        {
        }

        protected override JsonSerializerSettings JsonSettings => AbstractMessageSerializationBinder.Settings;

        protected override AbstractGatewayMessage CreateCloseMessage(WebSocketCloseStatus status, string? description)
        {
            return new CloseMessage(status, description);
        }

        public override async Task SendFrameAsync(AbstractGatewayMessage message, CancellationToken token)
        {
            await base.SendFrameAsync(message, token);
            // The binary frame follows the JSON frame, so the reader already knows its size before
            // the bytes arrive.
            if (message.ExtraPayload.Count > 0)
                await Socket.SendAsync(message.ExtraPayload, WebSocketMessageType.Binary, true, token);
        }

        /// <summary>
        /// Stores each received frame's byte count, which LastTextFrameBufferInternal later uses to
        /// slice Buffer.
        /// </summary>
        protected override void PreHandleReceive(ZaldetorWebSocketResult result) => _lastMessageSize = result.Count;

        public override async Task<AbstractGatewayMessage> ReadFrameAsync(CancellationToken readerToken)
        {
            var result = await base.ReadFrameAsync(readerToken);
            if (result.ExtraPayload.Count <= 0) return result;
            var extraBuffer = await ReceiveAsync(result.ExtraPayload, readerToken);
            // A close arriving instead of the payload ends the read with a CloseMessage rather
            // than an exception; a missing status becomes Empty.
            if (extraBuffer.MessageType == WebSocketMessageType.Close)
                return new CloseMessage(extraBuffer.CloseStatus ?? WebSocketCloseStatus.Empty, extraBuffer.CloseStatusDescription);
            if (extraBuffer.MessageType != WebSocketMessageType.Binary)
                throw new FormatException($"Got {extraBuffer.MessageType} when binary frame was expected!");
            // ExtraPayloadSize here is the Count of the buffer allocated from the JSON. Example:
            // the JSON announced 100 bytes but the frame held 60, so this throws.
            if (extraBuffer.Count != result.ExtraPayloadSize)
                throw new FormatException($"Payload size mismatch: {extraBuffer.Count} != {result.ExtraPayloadSize}");
            return result;
        }

        ArraySegment<byte> IIntermediaryGatewayFrameSocket.LastTextFrameBufferInternal => new ArraySegment<byte>(Buffer, 0, _lastMessageSize);
    }
}

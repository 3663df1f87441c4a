/*
 * Exchanges one JSON-serialized object per WebSocket text message, on top of the
 * fragment-reassembling WebSocketWrapper. Subclasses supply the serializer settings and a factory
 * that turns a received close frame into a TBaseClass value, so readers see a close as an ordinary
 * message. Sending works the other way: a message implementing IWebSocketCloseMessage closes the
 * output side instead of being sent as JSON. PreHandleReceive is a hook that sees each raw result
 * before it is decoded.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public abstract class AbstractJsonFrameSocket<TBaseClass> : ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket.WebSocketWrapper
    {
        /// <summary>
        /// One receive buffer is reused by every read, so its size caps a single reassembled
        /// message and reads must not overlap.
        /// </summary>
        protected readonly byte[] Buffer;
        internal const int MaxMessageSize = 65536;

        protected abstract JsonSerializerSettings JsonSettings { get; }

        protected abstract TBaseClass CreateCloseMessage(WebSocketCloseStatus status, string description);

        protected AbstractJsonFrameSocket(System.Net.WebSockets.WebSocket socket, int bufferSize = MaxMessageSize) : base(socket)
        {
            Buffer = new byte[bufferSize];
        }

        public bool IsConnected => Socket?.CloseStatus == null && Socket?.State == WebSocketState.Open;

        
        public virtual async Task SendFrameAsync(TBaseClass message, CancellationToken token)
        {
            switch (message)
            {
                case IWebSocketCloseMessage closeMessage:
                    await CloseOutputAsync(
                        closeMessage.CloseStatus,
                        closeMessage.Message ?? string.Empty,
                        token);
                    return;
                default:
                    // Serializing against the declared base type rather than the runtime type
                    // leaves it to the settings whether the concrete subtype is recorded.
                    var json = JsonConvert.SerializeObject(message, typeof(TBaseClass), settings: JsonSettings);
                    var bytes = Encoding.UTF8.GetBytes(json);
                    var data = new ArraySegment<byte>(bytes, 0, bytes.Length);
                    await Socket.SendAsync(data, WebSocketMessageType.Text, endOfMessage: true, cancellationToken: token);
                    break;
            }
        }

        public virtual async Task<TBaseClass> ReadFrameAsync(CancellationToken readerToken)
        {
            var res = await ReceiveAsync(new ArraySegment<byte>(Buffer), readerToken);

            // Called for every result ReceiveAsync returns, close frames included, before decoding
            // or any format check.
            PreHandleReceive(res);

            switch (res.MessageType)
            {
                case WebSocketMessageType.Close:
                    // A close frame without a status code maps to WebSocketCloseStatus.Empty.
                    return CreateCloseMessage(res.CloseStatus ?? WebSocketCloseStatus.Empty, res.CloseStatusDescription);
                case WebSocketMessageType.Text:
                    if (res.Count == 0)
                        throw new FormatException("Got Zero-Byte frame!");
                    var result = JsonConvert.DeserializeObject<TBaseClass>(
                        System.Text.Encoding.UTF8.GetString(Buffer, 0, res.Count), settings: JsonSettings);
                    if (result == null)
                    {
                        // The bytes appear as hex pairs, so the text "null", which deserializes to
                        // null, shows up as 6E-75-6C-6C in the message.
                        var resultStr = BitConverter.ToString(Buffer, 0, res.Count);
                        throw new FormatException($"Could not parse {res.Count} bytes: '{resultStr}'");
                    }
                    return result;
                default:
                    throw new FormatException($"Got {res.MessageType} when text frame was expected!");
            }
        }

        protected virtual void PreHandleReceive(ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket.ZaldetorWebSocketResult result)
        {
            // do nothing by default
        }
    }
}

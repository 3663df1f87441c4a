/*
 * Wraps a System.Net WebSocket behind IWebSocket and passes most calls straight through. Close
 * reasons are trimmed to the UTF-8 byte limit before they reach the socket. ReceiveAsync keeps
 * reading fragments into one caller buffer until a message ends, so callers get whole messages.
 * Subclasses reach the underlying socket through the protected Socket field.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    [SuppressMessage("ReSharper", "BadParensLineBreaks")]
    [SuppressMessage("ReSharper", "MergeConditionalExpression")]
    public class WebSocketWrapper : IWebSocket
    {
        protected readonly System.Net.WebSockets.WebSocket Socket;

        public WebSocketWrapper(System.Net.WebSockets.WebSocket socket)
        {
            // A null socket is rejected at once, so the other members can use Socket without null
            // checks.
            Socket = socket ?? throw new ArgumentNullException(nameof(socket));
        }

        public WebSocketCloseStatus? CloseStatus => Socket.CloseStatus;
        public WebSocketState State => Socket.State;
        public string CloseStatusDescription => Socket.CloseStatusDescription ?? "";
        public string SubProtocol => Socket.SubProtocol ?? "";

        public void Abort()
        {
            Socket.Abort();
        }

        public Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription,
            CancellationToken cancellationToken = default)
        {
            // The description must not be null; a longer one is cut to fit, because the socket
            // rejects reasons over 123 bytes.
            return Socket.CloseAsync(closeStatus,
                statusDescription.TruncateMessageForUtf8ByteLimit(),
                cancellationToken);
        }

        public Task CloseOutputAsync(WebSocketCloseStatus closeStatus = WebSocketCloseStatus.NormalClosure,
            string message = "", CancellationToken token = default)
        {
            return Socket.CloseOutputAsync(closeStatus,
                message.TruncateMessageForUtf8ByteLimit(),
                token);
        }

        public virtual void Dispose()
        {
            Socket.Dispose();
        }

        public async Task<ZaldetorWebSocketResult> ReceiveAsync(ArraySegment<byte> buffer,
            CancellationToken cancellationToken = default)
        {
            if (buffer.Array == null)
            {
                throw new ArgumentException("Invalid buffer: null array", nameof(buffer));
            }

            // Holds the message type of the first fragment and stays null until a non-final
            // fragment arrives.
            WebSocketMessageType? typeForNow = null;
            var remainingBuffer = buffer;

            do
            {
                // Cancellation is checked before each fragment read, in addition to the check
                // inside the socket call.
                cancellationToken.ThrowIfCancellationRequested();

                var resultNow = await Socket.ReceiveAsync(remainingBuffer, cancellationToken);
                if (resultNow.MessageType == WebSocketMessageType.Close)
                {
                    // A close frame ends reception at once and discards any fragments already
                    // read; the close status is kept in the result.
                    return new ZaldetorWebSocketResult(Array.Empty<byte>(), 0, resultNow);
                }

                if (typeForNow == null)
                {
                    if (resultNow.EndOfMessage)
                    {
                        // A message that arrives in one frame is returned with the platform's
                        // result as it is.
                        return new ZaldetorWebSocketResult(buffer.Array, buffer.Offset, resultNow);
                    }

                    typeForNow = resultNow.MessageType;
                }
                else
                {
                    if (typeForNow != resultNow.MessageType)
                    {
                        throw new ReassemblyMessageTypeMismatchException(
                            $"Reassembly type mismatch: {typeForNow} != {resultNow.MessageType} at offset {remainingBuffer.Offset - buffer.Offset}");
                    }

                    if (resultNow.EndOfMessage)
                    {
                        // make sure final result indicates 'end of message' -> for now: create new obj
                        var resultMerged = new WebSocketReceiveResult(
                            remainingBuffer.Offset - buffer.Offset + resultNow.Count,
                            resultNow.MessageType, true);

                        return new ZaldetorWebSocketResult(buffer.Array, buffer.Offset, resultMerged);
                    }
                }

                // update remaining buffer
                remainingBuffer = new ArraySegment<byte>(
                    buffer.Array,
                    remainingBuffer.Offset + resultNow.Count,
                    remainingBuffer.Count - resultNow.Count);
            } while (remainingBuffer.Count != 0);

            // Reached when the buffer fills before a final fragment arrives, including when a
            // non-final fragment fills it exactly.
            throw new ReassemblyBufferOverflowException($"Reassembled message larger than {buffer.Count}");
        }

        public Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage,
            CancellationToken cancellationToken = default)
        {
            return Socket.SendAsync(buffer, messageType, endOfMessage, cancellationToken);
        }
    }
}

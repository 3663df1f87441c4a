/*
 * Pairs a WebSocketReceiveResult with the byte array its data was read into, so one value carries
 * both the bytes and the frame details. Implicit conversions let it stand in wherever an
 * ArraySegment of bytes or a plain receive result is expected.
 */
using System;
using System.Net.WebSockets;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    public readonly struct ZaldetorWebSocketResult
    {
        public ZaldetorWebSocketResult(
            byte[] buffer,
            int offset,
            WebSocketReceiveResult result)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            // The array must hold at least Count bytes; a close result from ReceiveAsync passes an
            // empty array with Count 0.
            if (buffer.Length < result.Count)
            {
                throw new ArgumentException("Result count mismatch!");
            }

            Array = buffer;
            Offset = offset;
            Result = result;
        }

        public WebSocketReceiveResult Result { get; }
        public ArraySegment<byte> ResultBuffer => new ArraySegment<byte>(Array, 0, Result.Count);

        public byte[] Array { get; }
        public int Offset { get; }
        public int Count => Result.Count;
        public bool EndOfMessage => Result.EndOfMessage;
        public WebSocketMessageType MessageType => Result.MessageType;
        public WebSocketCloseStatus? CloseStatus => Result.CloseStatus;
        /// <summary>
        /// A null description reads as an empty string.
        /// </summary>
        public string CloseStatusDescription => Result.CloseStatusDescription ?? "";

        public static implicit operator ArraySegment<byte>(ZaldetorWebSocketResult me)
        {
            return me.ResultBuffer;
        }

        public static implicit operator WebSocketReceiveResult(ZaldetorWebSocketResult me)
        {
            return me.Result;
        }
    }
}

/*
 * Closes a socket with a deadline: a CancellationTokenSource fires after the timeout and cancels
 * the close call. A null, zero or negative timeout falls back to DefaultCloseTimeout, so
 * TimeSpan.Zero means 10 seconds.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    public static class WebSocketExtensions
    {
        public static readonly TimeSpan DefaultCloseTimeout = TimeSpan.FromSeconds(10);

        public static async Task CloseWithTimeoutAsync(
            this IWebSocket socket,
            WebSocketCloseStatus closeStatus,
            string statusDescription, TimeSpan? closeTimeout = null)
        {
            if (closeTimeout == null || closeTimeout <= TimeSpan.Zero)
            {
                closeTimeout = DefaultCloseTimeout;
            }
            using (var cts = new CancellationTokenSource(closeTimeout.Value))
            {
                // This is the full close handshake, so the timeout also limits how long the call
                // waits for the peer's close reply.
                await socket.CloseAsync(closeStatus, statusDescription, cts.Token);
            }
        }

        public static async Task CloseOutputWithTimeoutAsync(
            this IWebSocketBase socket,
            WebSocketCloseStatus closeStatus,
            string statusDescription, TimeSpan? closeTimeout = null)
        {
            if (closeTimeout == null || closeTimeout <= TimeSpan.Zero)
            {
                closeTimeout = DefaultCloseTimeout;
            }
            using (var cts = new CancellationTokenSource(closeTimeout.Value))
            {
                // Only sends the close frame and leaves receiving open; the token source is
                // disposed once the call finishes.
                await socket.CloseOutputAsync(closeStatus, statusDescription, cts.Token);
            }
        }
    }
}

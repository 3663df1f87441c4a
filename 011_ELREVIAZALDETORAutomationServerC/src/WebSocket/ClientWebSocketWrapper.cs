/*
 * Adds client-side connecting and option access to WebSocketWrapper for a System.Net
 * ClientWebSocket, which the parameterless constructor creates fresh.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class ClientWebSocketWrapper : WebSocketWrapper, IClientWebSocket
    {
        private readonly System.Net.WebSockets.ClientWebSocket _socket;

        public ClientWebSocketWrapper() : this(new System.Net.WebSockets.ClientWebSocket())
        {
        }

        public ClientWebSocketWrapper(System.Net.WebSockets.ClientWebSocket socket) : base(socket)
        {
            _socket = socket;
            // Options wraps the socket's own options, so any changes made through it must happen
            // before ConnectAsync.
            Options = new ClientWebSocketOptionsWrapper(_socket.Options);
        }

        public IClientWebSocketOptions Options { get; }

        public Task ConnectAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Connects the same socket that the base class reads from and writes to.
            return _socket.ConnectAsync(uri, cancellationToken);
        }
    }
}

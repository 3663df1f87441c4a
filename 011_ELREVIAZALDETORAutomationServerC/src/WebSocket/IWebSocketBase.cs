/*
 * Builds a WebSocket abstraction from three interfaces, each inheriting the one below.
 * IWebSocketBase exposes state, close details and a CloseOutputAsync method. IWebSocket adds
 * sending, receiving, closing and aborting. IClientWebSocket adds options and connecting to a URI.
 * Because of this inheritance, any IClientWebSocket can be passed where an IWebSocket or
 * IWebSocketBase is expected.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using System;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    public interface IClientWebSocket : IWebSocket
    {
        IClientWebSocketOptions Options { get; }
        Task ConnectAsync(Uri uri, CancellationToken cancellationToken);
    }
    /// <summary>
    /// Connection settings for a client socket, set through properties and through methods for
    /// subprotocols, buffer sizes and request headers.
    /// </summary>
    public interface IClientWebSocketOptions
    {
        System.Security.Cryptography.X509Certificates.X509CertificateCollection ClientCertificates { get; set; }
        CookieContainer Cookies { get; set; }
        ICredentials Credentials { get; set; }
        TimeSpan KeepAliveInterval { get; set; }
        IWebProxy Proxy { get; set; }
        bool UseDefaultCredentials { get; set; }
        void AddSubProtocol(string subProtocol);
        void SetBuffer(int receiveBufferSize, int sendBufferSize);
        /// <summary>
        /// This overload also takes a caller-supplied segment to use as the buffer memory.
        /// </summary>
        void SetBuffer(int receiveBufferSize, int sendBufferSize, ArraySegment<byte> buffer);
        void SetRequestHeader(string headerName, string headerValue);
    }
    /// <summary>
    /// Full WebSocket contract. ReceiveAsync returns ZaldetorWebSocketResult in place of the framework's
    /// result type.
    /// </summary>
    public interface IWebSocket : IWebSocketBase
    {
        Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken = default);
        Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken = default);
        Task<ZaldetorWebSocketResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken = default);
        void Abort();
    }
    public interface IWebSocketBase : IDisposable
    {
        string CloseStatusDescription { get; }
        string SubProtocol { get; }
        WebSocketCloseStatus? CloseStatus { get; }
        WebSocketState State { get; }
        /// <summary>
        /// Every parameter has a default, so a bare call requests NormalClosure with an empty
        /// message.
        /// </summary>
        Task CloseOutputAsync(WebSocketCloseStatus closeStatus = WebSocketCloseStatus.NormalClosure, string message = "", CancellationToken token = default);
    }
}

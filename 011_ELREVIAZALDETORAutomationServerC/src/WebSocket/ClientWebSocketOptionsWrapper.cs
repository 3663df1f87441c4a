/*
 * Exposes a ClientWebSocketOptions object through the IClientWebSocketOptions interface,
 * forwarding each property and method to it unchanged. The wrapper holds no state of its own, so
 * every read and write acts directly on the wrapped options. Those options belong to a client
 * socket and can only be changed before that socket connects.
 */
using System;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    public class ClientWebSocketOptionsWrapper : IClientWebSocketOptions
    {
        /// <summary>
        /// This is the same options object the owning socket uses, not a separate set.
        /// </summary>
        private readonly ClientWebSocketOptions _options;

        public ClientWebSocketOptionsWrapper(ClientWebSocketOptions options)
        {
            _options = options;
        }

        public X509CertificateCollection ClientCertificates { get => _options.ClientCertificates; set => _options.ClientCertificates = value; }
        public CookieContainer Cookies { get => _options.Cookies; set => _options.Cookies = value; }
        public ICredentials Credentials { get => _options.Credentials; set => _options.Credentials = value; }
        public TimeSpan KeepAliveInterval { get => _options.KeepAliveInterval; set => _options.KeepAliveInterval = value; }
        public IWebProxy Proxy { get => _options.Proxy; set => _options.Proxy = value; }
        public bool UseDefaultCredentials { get => _options.UseDefaultCredentials; set => _options.UseDefaultCredentials = value; }

        public void AddSubProtocol(string subProtocol)
        {
            _options.AddSubProtocol(subProtocol);
        }

        public void SetBuffer(int receiveBufferSize, int sendBufferSize)
        {
            // Sizes are in bytes and are not checked here; the wrapped options validate them.
            _options.SetBuffer(receiveBufferSize, sendBufferSize);
        }

        public void SetBuffer(int receiveBufferSize, int sendBufferSize, ArraySegment<byte> buffer)
        {
            _options.SetBuffer(receiveBufferSize, sendBufferSize, buffer);
        }

        public void SetRequestHeader(string headerName, string headerValue)
        {
            _options.SetRequestHeader(headerName, headerValue);
        }
    }
}

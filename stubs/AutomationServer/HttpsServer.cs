// Stand-in for the automation server: HTTP/1.1 over TLS on 127.0.0.1 at a port free when it starts
// (keep-alive, Content-Length or chunked bodies, "Expect: 100-continue", a WebSocket upgrade); it is also the proxy that
// connects a client to the server's own names (a tenant's host name, through the machine's proxy setting). This machine trusts the
// server's certificate as a user who installed it would: the certificate of this server, and no
// other, passes the certificate check of the process; its CA (a root, AutomationServerCA.cer, its key not
// kept) is a root the process trusts, so the chain passes with no error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace AutomationServer
{
    public sealed class HttpRequest
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];

        public string Cookie(string name)
        {
            if (!Headers.TryGetValue("Cookie", out string cookies))
                return null;
            foreach (string part in cookies.Split(';'))
            {
                string[] kv = part.Trim().Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0] == name)
                    return kv[1];
            }
            return null;
        }
    }

    public sealed class HttpResponse
    {
        public int Status = 200;
        public string ContentType;
        public byte[] Body = new byte[0];
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

        /// <summary>With status 101 the connection becomes a WebSocket (of the sub-protocol asked for) that this serves.</summary>
        public Func<System.Net.WebSockets.WebSocket, Task> WebSocket;
    }

    public abstract class HttpsServer : IDisposable
    {
        private static readonly object TrustLock = new object();
        private static readonly HashSet<string> TrustedThumbprints = new HashSet<string>();
        private static bool s_trustInstalled;

        // The port of AUTOMATION_SERVER_PORT (a machine whose proxy setting points at the server), else a free one.
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, int.TryParse(Environment.GetEnvironmentVariable("AUTOMATION_SERVER_PORT"), out int port) ? port : 0);
        private readonly X509Certificate2 _certificate;

        protected HttpsServer()
        {
            _certificate = new X509Certificate2(Resource("AutomationServer.pfx"), "");
            Trust(_certificate, new X509Certificate2(Resource("AutomationServerCA.cer")));
            _listener.Start();
            Url = new Uri("https://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/");
            // Under Mono a client's connection stays taken while an answer with no body is not disposed (the
            // rights checks), where .NET Framework frees it at once: the clients here get more than two.
            ServicePointManager.FindServicePoint(Url).ConnectionLimit = 16;
            Task.Run(AcceptLoop);
        }

        private static byte[] Resource(string name)
        {
            using (Stream stream = typeof(HttpsServer).Assembly.GetManifestResourceStream(name))
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>The server's address, e.g. https://127.0.0.1:41234/.</summary>
        public Uri Url { get; }

        protected abstract HttpResponse Handle(HttpRequest request);

        private readonly List<TcpClient> _clients = new List<TcpClient>();

        /// <summary>Stops listening and ends the connections it serves.</summary>
        public void Dispose()
        {
            _listener.Stop();
            lock (_clients)
                _clients.ForEach(c => c.Close());
        }

        /// <summary>
        /// The process trusts the server's certificate, and its CA as a root (under Mono its TLS settings'
        /// trust anchors), so the server's chain (its certificate, issued by the CA) passes with no error.
        /// </summary>
        private static void Trust(X509Certificate2 certificate, X509Certificate2 ca)
        {
            lock (TrustLock)
            {
                TrustedThumbprints.Add(certificate.Thumbprint);
                if (s_trustInstalled)
                    return;
                s_trustInstalled = true;
                Type monoTls = Type.GetType("Mono.Security.Interface.MonoTlsSettings, Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                object settings = monoTls?.GetProperty("DefaultSettings")?.GetValue(null);
                if (settings != null)
                {
                    var anchors = (X509CertificateCollection)monoTls.GetProperty("TrustAnchors").GetValue(settings) ?? new X509CertificateCollection();
                    anchors.Add(ca);
                    monoTls.GetProperty("TrustAnchors").SetValue(settings, anchors);
                }
                RemoteCertificateValidationCallback before = ServicePointManager.ServerCertificateValidationCallback;
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
                {
                    if (errors == SslPolicyErrors.None)
                        return before == null || before(sender, cert, chain, errors);
                    lock (TrustLock)
                        if (cert != null && TrustedThumbprints.Contains(new X509Certificate2(cert).Thumbprint))
                            return true;
                    return before != null && before(sender, cert, chain, errors);
                };
            }
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return; // stopped
                }
                lock (_clients)
                    _clients.Add(client);
                var _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (var ssl = new SslStream(client.GetStream(), false))
                {
                    // A client whose proxy is this server first asks it, in plain text, to connect it
                    // to the server's name (CONNECT host:port); the server is that host.
                    var first = new byte[1];
                    if (client.Client.Receive(first, SocketFlags.Peek) == 1 && first[0] == (byte)'C' && ReadRequest(client.GetStream())?.Method == "CONNECT")
                    {
                        byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                        client.GetStream().Write(established, 0, established.Length);
                    }
                    await ssl.AuthenticateAsServerAsync(_certificate, false, SslProtocols.Tls12, false).ConfigureAwait(false);
                    while (true)
                    {
                        HttpRequest request = ReadRequest(ssl);
                        if (request == null)
                            return;
                        HttpResponse response;
                        try
                        {
                            response = Handle(request);
                        }
                        catch (Exception e)
                        {
                            response = new HttpResponse { Status = 500, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(e.Message) };
                        }
                        if (response.Status == 101 && response.WebSocket != null)
                        {
                            await ServeWebSocket(ssl, request, response).ConfigureAwait(false);
                            return;
                        }
                        Write(ssl, response);
                    }
                }
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        /// <summary>Switches the connection to the WebSocket protocol (RFC 6455) and serves the socket until it closes.</summary>
        private static async Task ServeWebSocket(Stream stream, HttpRequest request, HttpResponse response)
        {
            string accept;
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(request.Headers["Sec-WebSocket-Key"] + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            string subProtocol = request.Headers.TryGetValue("Sec-WebSocket-Protocol", out string asked) ? asked.Split(',')[0].Trim() : null;
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept
                + (subProtocol == null ? "" : "\r\nSec-WebSocket-Protocol: " + subProtocol) + "\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Flush();
            using (System.Net.WebSockets.WebSocket socket = System.Net.WebSockets.WebSocketProtocol.CreateFromStream(stream, true, subProtocol, TimeSpan.FromSeconds(30)))
                await response.WebSocket(socket).ConfigureAwait(false);
        }

        private static string ReadLine(Stream stream)
        {
            var line = new List<byte>();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return line.Count == 0 ? null : Encoding.ASCII.GetString(line.ToArray());
                if (b == '\n')
                    return Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
                line.Add((byte)b);
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return data;
        }

        private static HttpRequest ReadRequest(Stream stream)
        {
            string first = ReadLine(stream);
            if (string.IsNullOrEmpty(first))
                return null;
            string[] parts = first.Split(' ');
            var request = new HttpRequest { Method = parts[0] };
            string target = parts[1];
            int q = target.IndexOf('?');
            request.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q)).TrimStart('/');
            if (q >= 0)
                foreach (string pair in target.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    request.Query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                }
            for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (request.Headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] goOn = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(goOn, 0, goOn.Length);
                stream.Flush();
            }
            if (request.Headers.TryGetValue("Transfer-Encoding", out string encoding) && encoding.Equals("chunked", StringComparison.OrdinalIgnoreCase))
            {
                var body = new MemoryStream();
                for (int size; (size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16)) > 0;)
                {
                    body.Write(ReadExactly(stream, size), 0, size);
                    ReadLine(stream);
                }
                while (!string.IsNullOrEmpty(ReadLine(stream)))
                {
                }
                request.Body = body.ToArray();
            }
            else if (request.Headers.TryGetValue("Content-Length", out string length))
                request.Body = ReadExactly(stream, int.Parse(length));
            return request;
        }

        private static readonly Dictionary<int, string> Reasons = new Dictionary<int, string>
        {
            { 101, "Switching Protocols" }, { 200, "OK" }, { 201, "Created" }, { 204, "No Content" }, { 400, "Bad Request" }, { 401, "Unauthorized" },
            { 403, "Forbidden" }, { 404, "Not Found" }, { 405, "Method Not Allowed" }, { 500, "Internal Server Error" }
        };

        private static void Write(Stream stream, HttpResponse response)
        {
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(Reasons.TryGetValue(response.Status, out string reason) ? reason : "Status").Append("\r\n");
            if (response.ContentType != null)
                head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
            foreach (var header in response.Headers)
                head.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
            head.Append("Content-Length: ").Append(response.Body.Length).Append("\r\n\r\n");
            byte[] bytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(response.Body, 0, response.Body.Length);
            stream.Flush();
        }
    }
}

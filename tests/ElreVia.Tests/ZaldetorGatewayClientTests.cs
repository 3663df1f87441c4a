/*
 * Tests the gateway client component, which is created by its component GUID and must offer
 * exactly one driver. The first test maps a random tenant name to loopback in the hosts file and
 * moves the server to port 443. It then stores a login for that name, connects, enumerates devices
 * and disconnects, and its finally block restores every shared setting it changed. The other two
 * tests need no server: one disconnects a connection that never connected, and one swaps the
 * connection's private socket task for TlsEchoTunnel. That tunnel is a Stream read by an
 * in-process SslStream server, so a channel's TLS bytes travel through the tunnel and come back
 * echoed.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;
using _3S.ElreVia.Core.Security;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The connector's (004) gateway client against the automation-server stand-in, reached by the tenant's
    /// name as an installation reaches its server: the machine resolves the name to the server (a line in the hosts
    /// file for the test's run), which listens on the HTTPS port.</summary>
    [Collection("Host")]
    public class ZaldetorGatewayClientTests
    {
        /// <summary>
        /// Fails the test at once when a host verb reports failure, so later steps never run on a
        /// half-built setup.
        /// </summary>
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        [Fact]
        public void GatewayClientConnectsByTheTenantsNameAsksTheNameServiceAndDisconnects()
        {
            // Points the credential store variable at a file in the temp directory, the same path
            // the edge-gateway test uses.
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "zaldetor-tests-credentials.txt"));
            // The first eight hex digits of a fresh GUID make the name unique per run, e.g. "gw"
            // plus "3fa85f64" gives a ten-character tenant.
            string tenant = "gw" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string hostsLine = "127.0.0.1 " + tenant + ".plant.example";
            // Both earlier values are captured before anything changes so the finally block can
            // put them back exactly.
            string portBefore = Environment.GetEnvironmentVariable("AUTOMATION_SERVER_PORT");
            string hostsBefore = File.ReadAllText("/etc/hosts");
            // Trailing newlines are trimmed first so exactly one newline separates the old content
            // from the appended mapping; this needs write access to the hosts file.
            File.WriteAllText("/etc/hosts", hostsBefore.TrimEnd('\n') + "\n" + hostsLine + "\n");
            Environment.SetEnvironmentVariable("AUTOMATION_SERVER_PORT", "443");
            // Obtained before the try so the finally block can always reach it, even when a step
            // inside fails.
            object pool = ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("{6F1C3B2E-8D47-4A95-B0E3-5C7A2D9F1E64}"));
            try
            {
                Run("automation-server", "anna", "secret");
                // The credential key is built from the tenant's HTTPS name, matching the name the
                // connection is given below.
                Run("store-credential", "ELREVIA.ZALDETOR.CREDS://https://" + tenant + ".plant.example/", "anna", "secret");
                var client = (IGatewayClient)ComponentManager.Singleton.CreateInstance(new Guid("{AD9D5DC2-9F85-42D9-AA4D-7D0D71C68A5E}"));
                // Single also asserts that the client offers exactly one driver.
                IGatewayDriver driver = client.GetGatewayDrivers().Single();
                IGatewayParams parameters = driver.CreateParams();
                // Parameters are set by position; index 2 takes a long value, not an int.
                parameters[0] = tenant;
                parameters[1] = "plant.example";
                parameters[2] = 8L;
                IGatewayConnection connection = client.CreateConnection(driver, parameters);
                // Passing no callback and no state and calling End at once makes each Begin/End
                // pair behave as a blocking call.
                connection.EndConnect(connection.BeginConnect(null, null));
                Assert.True(connection.IsConnected);
                int found = 0;
                // The callback counts each reported device; the count must stay 0, while the
                // server log must still show a successful resolve request.
                connection.EndEnumDevices(connection.BeginEnumDevices((device, result) => found++, null, null));
                Assert.Equal(0, found);
                // The search holds a lock on the log itself, so it does not overlap writers that
                // take the same lock.
                lock (HostRunner.HostVerbs.Server.Log)
                    Assert.Contains("WS ResolveAllRequest Rts_Success", HostRunner.HostVerbs.Server.Log);
                connection.EndDisconnect(connection.BeginDisconnect(null, null));
                Assert.False(connection.IsConnected);
            }
            finally
            {
                // Runs first so pooled connections are closed before the server they point to is
                // disposed; the null check on Server covers a failure before the server was
                // started.
                pool.GetType().GetMethod("ForceDisconnectAll").Invoke(pool, null);
                HostRunner.HostVerbs.Server?.Dispose();
                Environment.SetEnvironmentVariable("AUTOMATION_SERVER_PORT", portBefore);
                File.WriteAllText("/etc/hosts", hostsBefore);
            }
        }

        [Fact]
        public void GatewayConnectionThatNeverConnectedDisconnects()
        {
            var client = (IGatewayClient)ComponentManager.Singleton.CreateInstance(new Guid("{AD9D5DC2-9F85-42D9-AA4D-7D0D71C68A5E}"));
            IGatewayDriver driver = client.GetGatewayDrivers().Single();
            IGatewayParams parameters = driver.CreateParams();
            parameters[0] = "gw";
            parameters[1] = "plant.example";
            parameters[2] = 8L;
            IGatewayConnection connection = client.CreateConnection(driver, parameters);
            // Disconnect must succeed and leave IsConnected false even though BeginConnect was
            // never called.
            connection.EndDisconnect(connection.BeginDisconnect(null, null));
            Assert.False(connection.IsConnected);
            // With a callback: it is called on the primary thread once the disconnect has finished.
            bool called = false;
            connection.EndDisconnect(connection.BeginDisconnect(result => called = true, null));
            // The callback runs on the primary thread, so the message queue is pumped up to 100
            // times at 50 ms, about five seconds in all.
            for (int i = 0; i < 100 && !called; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(called);
        }

        [Fact]
        public void SecureSendWithACallbackButNoStateCallsTheCallback()
        {
            var client = (IGatewayClient)ComponentManager.Singleton.CreateInstance(new Guid("{AD9D5DC2-9F85-42D9-AA4D-7D0D71C68A5E}"));
            IGatewayDriver driver = client.GetGatewayDrivers().Single();
            IGatewayParams parameters = driver.CreateParams();
            parameters[0] = "gw";
            parameters[1] = "plant.example";
            parameters[2] = 8L;
            IGatewayConnection connection = client.CreateConnection(driver, parameters);
            using (var peer = new TlsEchoTunnel())
            {
                // The gateway's socket is the test's tunnel, behind which a controller answers over TLS.
                connection.GetType().GetField("ConnectionTask", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(connection, Task.FromResult<IWebSocketAsyncConnection>(peer));
                IChannel channel = connection.CreateChannel(new _3S.ElreVia.Host.DeviceAddress("CA56.0005"));
                // Opening the channel goes through the tunnel's SendRequestAsync, which answers
                // with channel handle 1 and a buffer size of 40000.
                channel.EndConnect(channel.BeginConnect(null, null));
                channel.GetType().GetProperty("NodeName").SetValue(channel, "plc");
                // Set after the channel connects; this validator lets the TLS handshake accept the
                // tunnel's certificate.
                channel.GetType().GetProperty("TlsCommunicationValidator").SetValue(channel, new TestPeerValidator());
                Stream request = channel.CreateRequestStream();
                request.Write(new byte[] { 1, 2, 3 }, 0, 3);
                bool called = false;
                // The callback is given but the state argument is null, which is the case under
                // test.
                IAsyncResult sent = channel.BeginSendRequest(result => called = true, null, request);
                for (int i = 0; i < 100 && !called; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.True(called);
                var answer = new MemoryStream();
                // Getting back the same three bytes shows they went through TLS to the peer and
                // its echo came back decrypted.
                channel.EndSendRequest(sent).CopyTo(answer);
                Assert.Equal(new byte[] { 1, 2, 3 }, answer.ToArray());
            }
        }

        /// <summary>Accepts the test peer's certificate; no client certificate.</summary>
        private class TestPeerValidator : ITlsCommunicationValidator
        {
            /// <summary>
            /// Returning true accepts any certificate the peer shows, whatever the policy errors.
            /// </summary>
            public bool ValidateServerCert(string stNodeName, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => true;

            /// <summary>
            /// Null selects no client certificate, matching the peer, which does not ask for one.
            /// </summary>
            public X509Certificate SelectCertForClientAuthentication(string stServerName, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers) => null;

            public void CheckTlsStream(string stNodeName, SslStream stream)
            {
            }
        }

        /// <summary>A gateway socket that opens one channel and hands what is sent on it (behind its crypt header)
        /// to a TLS peer that echoes each request; the answer is all the peer writes until it waits for more.</summary>
        private sealed class TlsEchoTunnel : Stream, IWebSocketAsyncConnection, ITriggerZaldetorGatewayEvents
        {
            /// <summary>
            /// Holds each payload the channel sent, with the crypt header stripped, for the peer's
            /// reads.
            /// </summary>
            private readonly BlockingCollection<byte[]> _input = new BlockingCollection<byte[]>();
            /// <summary>
            /// Set when the peer has used up all queued input or its thread has failed; this tells
            /// Exchange that the answer is complete.
            /// </summary>
            private readonly ManualResetEventSlim _waiting = new ManualResetEventSlim(false);
            /// <summary>
            /// Collects every TLS record the peer writes until Exchange takes them.
            /// </summary>
            private readonly MemoryStream _output = new MemoryStream();
            /// <summary>
            /// Chunk being read and the read position in it; the empty start makes the first Read
            /// fetch from the queue.
            /// </summary>
            private byte[] _current = new byte[0];
            private int _pos;

            /// <summary>
            /// Loads the certificate from the server assembly's embedded resource with an empty
            /// password. The peer thread then authenticates as a TLS 1.2 server without asking for
            /// a client certificate and echoes each read until a read returns 0.
            /// leaveInnerStreamOpen is true, so disposing the SslStream leaves the tunnel open.
            /// </summary>
            public TlsEchoTunnel()
            {
                byte[] pfx;
                using (Stream stream = typeof(AutomationServer.StandInServer).Assembly.GetManifestResourceStream("AutomationServer.pfx"))
                using (var buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    pfx = buffer.ToArray();
                }
                var certificate = new X509Certificate2(pfx, "");
                new Thread(() =>
                {
                    try
                    {
                        using (var ssl = new SslStream(this, true))
                        {
                            ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                            var data = new byte[16384];
                            int n;
                            while ((n = ssl.Read(data, 0, data.Length)) > 0)
                                ssl.Write(data, 0, n);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure, including a Take ended by CompleteAdding, releases a
                        // waiting Exchange instead of letting it time out.
                        _waiting.Set();
                    }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Any request that is not an open-channel request is cast to SendChannelRequest, and
            /// its payload is answered through Exchange.
            /// </summary>
            public Task<TResponse> SendRequestAsync<TResponse>(AbstractRequestWithResponse<TResponse> request) where TResponse : AbstractFinalResponse
            {
                AbstractFinalResponse answer;
                if (request is OpenChannelRequest)
                    answer = new OpenChannelResponse { ChannelHandle = new ChannelHandle(1), ComBufferSize = 40000 };
                else
                    answer = new SimpleResponse { ExtraPayload = new ArraySegment<byte>(Exchange(((SendChannelRequest)(object)request).ExtraPayload)) };
                // The caller must request the response type that matches the built answer,
                // otherwise this cast throws.
                return Task.FromResult((TResponse)answer);
            }

            /// <summary>
            /// The lock pairs each answer with exactly one request. The signal is reset before the
            /// input is queued so an earlier signal cannot end this wait. For example, if the peer
            /// writes 37 bytes, the answer is CryptHeader.Size plus 37 bytes, with one TLS block
            /// and both lengths set to 37.
            /// </summary>
            private byte[] Exchange(ArraySegment<byte> sent)
            {
                lock (_output)
                {
                    _waiting.Reset();
                    _input.Add(sent.Skip(CryptHeader.Size).ToArray());
                    // Gives the peer 20 seconds to answer before the test fails.
                    Assert.True(_waiting.Wait(TimeSpan.FromSeconds(20)), "the TLS peer did not answer");
                    byte[] records = _output.ToArray();
                    // Clearing the output keeps this answer's records out of the next exchange.
                    _output.SetLength(0);
                    var answer = new byte[CryptHeader.Size + records.Length];
                    new CryptHeader { TlsBlockCount = 1, ServiceLength = records.Length, DataLength = records.Length }.Write(answer, 0);
                    records.CopyTo(answer, CryptHeader.Size);
                    return answer;
                }
            }

            /// <summary>
            /// Tries a non-blocking take first and signals only when the queue is empty, so the
            /// signal means the peer is waiting for input. A chunk with no bytes after the header
            /// makes Read return 0, which ends the peer's echo loop.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (_pos >= _current.Length)
                {
                    if (!_input.TryTake(out _current))
                    {
                        _waiting.Set();
                        _current = _input.Take();
                    }
                    _pos = 0;
                }
                int n = Math.Min(count, _current.Length - _pos);
                Array.Copy(_current, _pos, buffer, offset, n);
                _pos += n;
                return n;
            }

            /// <summary>
            /// Called on the peer thread; Exchange reads this buffer only after the peer signals
            /// that it is waiting.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count) => _output.Write(buffer, offset, count);

            /// <summary>
            /// The notification handler is ignored; the answer is the same as for a plain request.
            /// </summary>
            public Task<TResponse> SendRequestAsync<TResponse, TNotification>(AbstractRequestWithResponse<TResponse> request, Action<TNotification> notificationHandler) where TResponse : AbstractFinalResponse => SendRequestAsync(request);

            public bool IsConnected => true;

            /// <summary>
            /// The tunnel is its own event manager, and the two raise methods below ignore their
            /// events.
            /// </summary>
            public ITriggerZaldetorGatewayEvents EventManager => this;

            public Uri GatewayUrl => new Uri("wss://gw.plant.example/");

            public void RaiseGatewayNotificationEvent(GatewayNotificationEventArgs eventArgs)
            {
            }

            public void RaiseGatewayChannelEstablishedEvent(GatewayChannelEstablishedEventArgs eventArgs)
            {
            }

            protected override void Dispose(bool disposing)
            {
                // Completing the queue makes a blocked Take throw, which ends the peer thread
                // through its catch block.
                _input.CompleteAdding();
                base.Dispose(disposing);
            }

            public override void Flush()
            {
            }

            public override bool CanRead => true;

            public override bool CanSeek => false;

            public override bool CanWrite => true;

            /// <summary>
            /// The tunnel has no length or position, so every seek-related member throws.
            /// </summary>
            public override long Length => throw new NotSupportedException();

            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}

/*
 * Starts the automation server and creates a component by its GUID. The test stores credentials
 * and calls the component's connect method by reflection to open a WebSocket to the server's
 * gateway socket path. Over that connection it triggers a debug session for PLC 5, expecting OK
 * and the server recording 5. It then closes session 6, which was never opened, and expects the
 * inactive-session error. In every case the component drops all connections before the server is
 * disposed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The connector's (004) WebSocket to the automation server (the gateway tunnel), through its connection pool,
    /// against the automation-server stand-in.</summary>
    [Collection("Host")]
    public class ZaldetorGatewayTunnelTests
    {
        /// <summary>
        /// A false result from any verb fails the test immediately.
        /// </summary>
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        [Fact]
        public void DebugSessionIsOpenedAndClosedThroughThePooledTunnel()
        {
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "zaldetor-tests-credentials.txt"));
            Run("automation-server", "anna", "secret");
            AutomationServer.StandInServer server = HostRunner.HostVerbs.Server;
            // The instance is held as object, so its methods are reached only through reflection
            // below.
            object pool = ComponentManager.Singleton.CreateInstance(new Guid("{6F1C3B2E-8D47-4A95-B0E3-5C7A2D9F1E64}"));
            try
            {
                Run("store-credential", "ELREVIA.ZALDETOR.CREDS://{server}", "anna", "secret");
                // The URL is built from the wss scheme, the server's host and port, and the
                // gateway socket path.
                var url = new Uri("wss://" + server.Url.Authority + RemoteGateway.ApiGatewaySocketPath);
                var connecting = (Task<IWebSocketAsyncConnection>)pool.GetType().GetMethod("GetOrCreateConnectionAsync").Invoke(pool, new object[] { url, TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(20) });
                // The 30-second wait is longer than both 20-second arguments. Wait returns false
                // on timeout, but a faulted task makes it throw.
                Assert.True(connecting.Wait(TimeSpan.FromSeconds(30)), "no connection in time");
                using (IWebSocketAsyncConnection tunnel = connecting.Result)
                {
                    Task<SimpleResponse> open = tunnel.SendRequestAsync(new TriggerDebugSessionRequest { PlcId = 5 });
                    Assert.True(open.Wait(TimeSpan.FromSeconds(20)), "no answer in time");
                    Assert.Equal(RtsResult.OK, open.Result.RtsResult);
                    // Sessions are recorded as long values, hence 5L.
                    Assert.Contains(5L, server.DebugSessions);
                    Task<SimpleResponse> closeOther = tunnel.SendRequestAsync(new CloseDebugSessionRequest { PlcId = 6 });
                    Assert.True(closeOther.Wait(TimeSpan.FromSeconds(20)), "no answer in time");
                    Assert.Equal(RtsResult.ERR_DEBUG_SESSION_INACTIVE, closeOther.Result.RtsResult);
                }
            }
            finally
            {
                // Even after a failed check, no connection (its reader and writer loops, its idle timer) outlives the test.
                pool.GetType().GetMethod("ForceDisconnectAll").Invoke(pool, null);
                // Runs after ForceDisconnectAll, so the server is not shut down under live
                // connections.
                server.Dispose();
            }
        }
    }
}

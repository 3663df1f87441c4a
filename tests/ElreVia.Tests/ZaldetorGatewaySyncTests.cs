/*
 * Writes a two-node list to a fresh temp JSON file and starts the automation server with it. The
 * default web proxy is then pointed at that server, so requests to a random tenant host reach it.
 * Credentials are stored for that tenant and for the proxy, and the same sync command runs twice.
 * The test expects exactly one gateway, named from the tenant and node 8, with a driver set. The
 * proxy is restored, the server disposed and the gateway removed afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The remote-gateway sync of the connector (004) against the automation-server stand-in,
    /// reached by a tenant's host name through the machine's proxy setting.</summary>
    [Collection("Host")]
    public class ZaldetorGatewaySyncTests
    {
        /// <summary>
        /// A false result from any verb fails the test at once, so later steps never run on a
        /// broken setup.
        /// </summary>
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        [Fact]
        public void SyncAddsTheServersGatewaysButNoEdgeOnceWithTheDriverOfTheConnector()
        {
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "zaldetor-tests-credentials.txt"));
            // The GUID makes the file name unique per run.
            string nodes = Path.Combine(Path.GetTempPath(), "zaldetor-nodes-" + Guid.NewGuid().ToString("N") + ".json");
            // Node 7 has type 1, and node 8 has type 2 with an uplink to 7; only node 8 is
            // expected to become a gateway.
            File.WriteAllText(nodes, "[ { \"ID\": 7, \"Name\": \"Hall edge\", \"NodeType\": 1 }, " +
                "{ \"ID\": 8, \"Name\": \"Line gateway\", \"NodeType\": 2, \"UpLinks\": [ { \"UpLinkNodeId\": 7, \"OriginNodeId\": 8 } ] } ]");
            IWebProxy before = WebRequest.DefaultWebProxy;
            Run("new-project", "Sync");
            Run("automation-server", "anna", "secret", nodes);
            string tenant = "https://line" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".plant.example/";
            try
            {
                WebRequest.DefaultWebProxy = new WebProxy(HostRunner.HostVerbs.Server.Url.Authority.Insert(0, "http://"));
                Run("store-credential", "ELREVIA.ZALDETOR.CREDS://" + tenant, "anna", "secret");
                Run("store-credential", "ELREVIA.ZALDETOR.PROXY://{server}", "proxy", "secret");
                Run("run-command", "B762DAF0-08B2-46F0-B8CA-7AB0BA44EA2E", tenant);
                // The repeated run must add no second gateway, which the single-match check below
                // proves.
                Run("run-command", "B762DAF0-08B2-46F0-B8CA-7AB0BA44EA2E", tenant);
            }
            finally
            {
                WebRequest.DefaultWebProxy = before;
                SystemInstances.Engine.Frame = null;
                HostRunner.HostVerbs.Server.Dispose();
            }
            IGateway[] synced = SystemInstances.OnlineMgr.GetGateways().Where(g => g.Name.StartsWith("Line gateway") || g.Name.StartsWith("Hall edge")).ToArray();
            IGateway gateway = Assert.Single(synced);
            // The example tenant gives "Line gateway (lineab12cd34/8)".
            Assert.Equal("Line gateway (" + new Uri(tenant).Host.Split('.')[0] + "/8)", gateway.Name);
            Assert.NotNull(gateway.DriverName);
            SystemInstances.OnlineMgr.RemoveGateway(gateway.GatewayGuid);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The connector's (004) edge-gateway command in batch mode, against the automation-server stand-in
    /// and the edge gateway the host reaches through a temporary gateway.</summary>
    [Collection("Host")]
    public class ZaldetorEdgeGatewayTests
    {
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        [Fact]
        public void EdgeCommandChecksTheRightTwiceEnablesTheEdgeAndRemovesItsTemporaryGateway()
        {
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "zaldetor-tests-credentials.txt"));
            _3S.ElreVia.Core.Views.IFrame frame = SystemInstances.Engine.Frame;
            Run("new-project", "Edge");
            Run("automation-server", "anna", "secret");
            AutomationServer.StandInServer server = HostRunner.HostVerbs.Server;
            try
            {
                Run("store-credential", "ELREVIA.ZALDETOR.CREDS://{server}", "anna", "secret");
                string gatewayHost = "edge" + Guid.NewGuid().ToString("N").Substring(0, 8);
                Run("run-command", "DEC140D6-1AC2-4707-A34A-69F00B024300", "{server}", gatewayHost, "1217", "Edge1");
                EdgeGatewayDevice edge = ((OnlineManager)SystemInstances.OnlineMgr).EdgeDevices[gatewayHost + ":1217/127.0.0.1:11743"];
                Assert.Equal("1", edge.Settings["[CmpEdgeGateway]CommunicationState"]);
                Assert.Equal(2, server.Log.Count(l => l == "GET api/db/User/authorized/zaldetor.Gateways 200"));
                Assert.DoesNotContain(SystemInstances.OnlineMgr.GetGateways(), g => g.Name == "EdgeGW");
            }
            finally
            {
                server.Dispose();
                SystemInstances.Engine.Frame = frame; // the command ran in a main window; the other tests find the host as it was
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The connector's (004) gateway client against the automation-server stand-in, reached by the tenant's
    /// name as an installation reaches its server: the machine resolves the name to the server (a line in the hosts
    /// file for the test's run), which listens on the HTTPS port.</summary>
    [Collection("Host")]
    public class ZaldetorGatewayClientTests
    {
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        [Fact]
        public void GatewayClientConnectsByTheTenantsNameAsksTheNameServiceAndDisconnects()
        {
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "zaldetor-tests-credentials.txt"));
            string tenant = "gw" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string hostsLine = "127.0.0.1 " + tenant + ".plant.example";
            string portBefore = Environment.GetEnvironmentVariable("AUTOMATION_SERVER_PORT");
            string hostsBefore = File.ReadAllText("/etc/hosts");
            File.WriteAllText("/etc/hosts", hostsBefore.TrimEnd('\n') + "\n" + hostsLine + "\n");
            Environment.SetEnvironmentVariable("AUTOMATION_SERVER_PORT", "443");
            object pool = ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("{6F1C3B2E-8D47-4A95-B0E3-5C7A2D9F1E64}"));
            try
            {
                Run("automation-server", "anna", "secret");
                Run("store-credential", "ELREVIA.ZALDETOR.CREDS://https://" + tenant + ".plant.example/", "anna", "secret");
                var client = (IGatewayClient)ComponentManager.Singleton.CreateInstance(new Guid("{AD9D5DC2-9F85-42D9-AA4D-7D0D71C68A5E}"));
                IGatewayDriver driver = client.GetGatewayDrivers().Single();
                IGatewayParams parameters = driver.CreateParams();
                parameters[0] = tenant;
                parameters[1] = "plant.example";
                parameters[2] = 8L;
                IGatewayConnection connection = client.CreateConnection(driver, parameters);
                connection.EndConnect(connection.BeginConnect(null, null));
                Assert.True(connection.IsConnected);
                int found = 0;
                connection.EndEnumDevices(connection.BeginEnumDevices((device, result) => found++, null, null));
                Assert.Equal(0, found);
                lock (HostRunner.HostVerbs.Server.Log)
                    Assert.Contains("WS ResolveAllRequest Rts_Success", HostRunner.HostVerbs.Server.Log);
                connection.EndDisconnect(connection.BeginDisconnect(null, null));
                Assert.False(connection.IsConnected);
            }
            finally
            {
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
            connection.EndDisconnect(connection.BeginDisconnect(null, null));
            Assert.False(connection.IsConnected);
            // With a callback: it is called on the primary thread once the disconnect has finished.
            bool called = false;
            connection.EndDisconnect(connection.BeginDisconnect(result => called = true, null));
            for (int i = 0; i < 100 && !called; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(called);
        }
    }
}

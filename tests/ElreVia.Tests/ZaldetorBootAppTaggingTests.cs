/*
 * Runs the host runner's verbs end to end to show one thing: a download through a server gateway,
 * with boot-app assignment switched on, makes the server record the application on the installed
 * controller. The test first builds a temporary folder holding node, controller and
 * device-description files, and maps the tenant name to the loopback address in the hosts file. It
 * then runs the verbs in the order the connector needs: project and objects, server, credential,
 * connect, then the toggle, gateway settings, code generation and download. The finally block puts
 * back every piece of process-wide state it changed before the server's records and log are
 * checked, so the other tests in the Host collection start clean.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.PLC;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The connector's (004) boot-application tagging: a download through a synced remote gateway of a
    /// connected project, with the tagging on, opens a debug session before the download, assigns the downloaded
    /// application to the installed controller on the automation-server stand-in and ends the debug session. The
    /// server is reached by the tenant's name as an installation with no proxy reaches it: a line in the hosts file
    /// for the test's run, the server on the HTTPS port.</summary>
    [Collection("Host")]
    public class ZaldetorBootAppTaggingTests
    {
        /// <summary>
        /// Every verb must report success, so a failing verb stops the test where it failed instead
        /// of at a later assertion.
        /// </summary>
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        [Fact]
        public void DownloadThroughTheServersGatewayAssignsTheCommittedApplicationToTheInstalledPlc()
        {
            // A new GUID per run keeps this folder, and the credential file pointed into it next,
            // apart from earlier runs.
            string dir = Path.Combine(Path.GetTempPath(), "zaldetor-tagging-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(dir, "credentials.txt"));
            // The gateway lookup inside the try matches this node's name by prefix.
            File.WriteAllText(Path.Combine(dir, "nodes.json"), "[ { \"ID\": 8, \"Name\": \"Tagging gateway\", \"NodeType\": 2 } ]");
            // Installed PLC 5 is the controller that the assertions after cleanup read back under
            // that key.
            File.WriteAllText(Path.Combine(dir, "plcs.json"), "[ { \"Id\": 5, \"Name\": \"Press 5\", \"Serial\": \"S-0005\", \"InstallationId\": 1 } ]");
            // The type, id and version here are the same three values that the add-object call for
            // the PLC passes below.
            File.WriteAllText(Path.Combine(dir, "ctrl.xml"), "<DeviceDescription><Device><DeviceIdentification Type=\"4096\" Id=\"1060 0B13\" Version=\"1.0.0.0\" />" +
                "<DeviceInfo Name=\"Line controller\" Vendor=\"Example\" /></Device></DeviceDescription>");
            // Eight hex characters of a GUID give each run its own host name, so a hosts line or
            // credential left by an earlier run cannot match it.
            string name = "tag" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string tenant = "https://" + name + ".plant.example/";
            // The previous value may be null; it is written back in the finally block, and setting
            // null removes the variable again.
            string portBefore = Environment.GetEnvironmentVariable("AUTOMATION_SERVER_PORT");
            // The whole hosts file is kept in memory so the finally block can write it back
            // exactly as it was.
            string hostsBefore = File.ReadAllText("/etc/hosts");
            // Trimming trailing newlines and then adding one puts the new entry on its own line,
            // whether or not the file ended with a newline.
            File.WriteAllText("/etc/hosts", hostsBefore.TrimEnd('\n') + "\n127.0.0.1 " + name + ".plant.example\n");
            Environment.SetEnvironmentVariable("AUTOMATION_SERVER_PORT", "443");
            Run("new-project", "Tagging");
            Run("import-device-description", "-", Path.Combine(dir, "ctrl.xml"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1060 0B13", "1.0.0.0");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            // The node and PLC files are passed here so the server starts with the gateway and the
            // installed controller that the test uses later.
            Run("automation-server", "anna", "secret", Path.Combine(dir, "nodes.json"), Path.Combine(dir, "plcs.json"));
            try
            {
                // The credential key is the fixed prefix followed by the tenant URL, so the
                // connect that follows can sign in from the store.
                Run("store-credential", "ELREVIA.ZALDETOR.CREDS://" + tenant, "anna", "secret");
                // The handle is read at call time from the project that new-project created;
                // Tagging and first are the server project's name and commit message.
                Run("run-command", "D8B9D886-EEB7-4434-BDCA-0F9484710293", SystemInstances.Engine.Projects.PrimaryProject.Handle.ToString(), tenant, "Tagging", "first");
                Run("run-command", "B762DAF0-08B2-46F0-B8CA-7AB0BA44EA2E", tenant);
                // Switches the boot-app toggle on; the finally block switches it off again,
                // because the toggle's state outlives a single command instance.
                Run("run-command", "81818E3B-0E99-4840-BFA4-6DD3CC4C91AB", "true");
                // The controller is reached through the server's gateway, at its node address (PLC id 5).
                Guid gateway = SystemInstances.OnlineMgr.GetGateways().Single(g => g.Name.StartsWith("Tagging gateway")).GatewayGuid;
                // The call verb keeps results: $settings=- stores the previous call's result, and
                // the later calls refer to $settings and $address by name.
                Run("call", "/PLC", "get_CommunicationSettings");
                Run("call", "$settings=-", "set_Gateway", gateway.ToString());
                Run("call", "$address=_3S.ElreVia.Host.DeviceAddress", "new", "CA56.0005");
                Run("call", "$settings", "set_Address", "$address");
                Run("generate-code", "PLC/App");
                Run("download", "PLC/App");
                // Answers the dialog that the download opens, with the end-debug-session box
                // checked and OK pressed; the image path lies in the test's temp folder.
                Run("dialog", Path.Combine(dir, "tagging.png"), "_endDebugSessionCheckBox=true", "_bOk");
                // Gives the tagging that follows the download three seconds to reach the server
                // before cleanup stops anything.
                Run("wait", "3000");
            }
            finally
            {
                Run("run-command", "81818E3B-0E99-4840-BFA4-6DD3CC4C91AB", "false");
                // The pool is found by its component GUID and called by reflection, so only the
                // method name ForceDisconnectAll ties this code to it.
                object pool = ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("{6F1C3B2E-8D47-4A95-B0E3-5C7A2D9F1E64}"));
                pool.GetType().GetMethod("ForceDisconnectAll").Invoke(pool, null);
                Environment.SetEnvironmentVariable("AUTOMATION_SERVER_PORT", portBefore);
                File.WriteAllText("/etc/hosts", hostsBefore);
                // Clearing the frame and disposing the server leave the host as the other tests
                // expect; the assertions below still read the disposed server's records.
                SystemInstances.Engine.Frame = null;
                HostRunner.HostVerbs.Server.Dispose();
                // Removes every gateway named after the node, so that the Single lookup on a later
                // run finds only its own gateway.
                foreach (var g in SystemInstances.OnlineMgr.GetGateways().Where(g => g.Name.StartsWith("Tagging gateway")))
                    SystemInstances.OnlineMgr.RemoveGateway(g.GatewayGuid);
            }
            Application app = HostRunner.HostVerbs.Server.Applications.Values.Single(a => a.Name == "App");
            InstalledPLCModelBinding plc = HostRunner.HostVerbs.Server.InstalledPlcs[5];
            // Assert.Single fails if the application was assigned more than once or not at all.
            InstalledPLCProjectApplicationModelBinding assigned = Assert.Single(plc.InstalledPLCProjectApplications);
            Assert.Equal(app.ID, assigned.ProjectApplicationID);
            Assert.Equal(5, assigned.InstalledPLCID);
            Assert.Equal("Press 5", plc.Name);
            // Server threads append to the log, so it is locked while the three positions are
            // read.
            lock (HostRunner.HostVerbs.Server.Log)
            {
                // With a lower bound of 0, InRange fails if the open entry is missing (IndexOf
                // gives -1); a missing PATCH makes the upper bound -1 and fails as well.
                int opened = HostRunner.HostVerbs.Server.Log.IndexOf("WS TriggerDebugSessionRequest Rts_Success");
                Assert.InRange(opened, 0, HostRunner.HostVerbs.Server.Log.IndexOf("PATCH api/db/source/installation/plc/5 200"));
                // The close must come after the open; a missing close gives -1 and fails.
                Assert.True(HostRunner.HostVerbs.Server.Log.IndexOf("WS CloseDebugSessionRequest Rts_Success") > opened);
            }
            Assert.Empty(HostRunner.HostVerbs.Server.DebugSessions);
        }
    }
}

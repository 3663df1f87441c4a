using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Host;
using FenveZa.Devices.Editors;
using FenveZa.Devices.Editors.Models;
using FenveZa.MachineControlStudio.Common.Guids;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 031: the communication page's network scan, as the host runs it through the page's command.</summary>
    [Collection("Host")]
    public class CommunicationPageTests
    {
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>The host's gateways complete a scan at once: it ends without an error and empties the gateway's
        /// devices; a gateway that is gone from the online manager is reported and leaves the tree.</summary>
        [Fact]
        public void ScanNetworkEndsAtOnceAndDropsAGatewayThatIsGone()
        {
            Run("new-project", "Scan");
            Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(CommunicationPageTests).Assembly.Location), "DevicesEditorsData", "drive.devdesc.xml"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0205", "1.0.0.0");
            foreach (IGateway old in SystemInstances.OnlineMgr.GetGateways())
                SystemInstances.OnlineMgr.RemoveGateway(old.GatewayGuid);
            IGateway first = SystemInstances.OnlineMgr.AddGateway("Gateway-1", ObjectGuids.Mcs.GatewayDriver, new GatewayParams());
            IGateway second = SystemInstances.OnlineMgr.AddGateway("Gateway-2", ObjectGuids.Mcs.GatewayDriver, new GatewayParams());
            var address = new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.3");
            first.AddDeviceToCache(new TargetDescription(address, new FenveZa.ElreVia.Comms.Gateway.DeviceAddress(), 4096, 0x10600205, 1, "Drive A", "Drive"));
            HostRunner.HostVerbs.OpenDeviceEditor("Drive", out ConnectorEditorFrame _, out Form form);
            TreeTableView tree = ((CommunicationPage)HostRunner.HostVerbs.CommunicationEditor).Controls.Find("_networkPathTreeTableView", true).OfType<TreeTableView>().Single();
            var messages = (MessageService)SystemInstances.Engine.MessageService;
            try
            {
                // The gateways, the drive found by the first and the drive's two option slots.
                Assert.Equal(5, tree.GetNodeCount(true));
                tree.Nodes[0].Selected = true;
                messages.Shown.Clear();
                Run("run-command", CommandGuids.Elrevia.ScanNetworkCommand.ToString());
                Assert.Empty(messages.Shown);
                Assert.Empty(first.GetCachedDevices());

                SystemInstances.OnlineMgr.RemoveGateway(second.GatewayGuid);
                tree.Nodes.Last().Selected = true;
                Run("run-command", CommandGuids.Elrevia.ScanNetworkCommand.ToString());
                Assert.Equal(new[] { "Error: Gateway not existing." }, messages.Shown);
                Assert.Equal(new[] { "Gateway-1" }, tree.Nodes.Select(n => ((NetworkNode)tree.GetModelNode(n)).Name));
            }
            finally
            {
                SystemInstances.Engine.Frame.ActiveView = null;
                form.Close();
                SystemInstances.Engine.Frame = null;
            }
        }
    }
}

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
using FenveZa.MachineControlStudio.NetworkScanner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 031: the communication page's network scan and gateway editing, as the host runs them through the page's commands.</summary>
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

        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(CommunicationPageTests).Assembly.Location), "DevicesEditorsData", file);

        /// <summary>The page of the device (of that description and id) open, with the gateway of the driver selected.</summary>
        private static IGateway OpenPageOnGateway(string description, string id, Guid driver, out Form form)
        {
            Run("new-project", "Gateways");
            Run("import-device-description", "-", Data(description));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", id, "1.0.0.0");
            foreach (IGateway old in SystemInstances.OnlineMgr.GetGateways())
                SystemInstances.OnlineMgr.RemoveGateway(old.GatewayGuid);
            IGateway gateway = SystemInstances.OnlineMgr.AddGateway("Local", driver, new GatewayParams());
            SystemInstances.OnlineMgr.AddGateway("Remote", driver, new GatewayParams());
            HostRunner.HostVerbs.OpenDeviceEditor("Drive", out ConnectorEditorFrame _, out form);
            Run("set-value", "_networkPathTreeTableView", "Local");
            return gateway;
        }

        private static void CloseEditor(Form form)
        {
            SystemInstances.Engine.Frame.ActiveView = null;
            form.Close();
            SystemInstances.Engine.Frame = null;
        }

        /// <summary>Edit Gateway on a gateway of the host's standard driver opens the page's gateway dialog on a
        /// copy of its parameters: OK renames it; a name another gateway has keeps OK disabled and the gateway as it was.</summary>
        [Fact]
        public void EditGatewayRenamesAStandardGatewayAndRefusesANameTaken()
        {
            IGateway gateway = OpenPageOnGateway("std.devdesc.xml", "1000 0205", ObjectGuids.Elrevia.GatewayDriver, out Form form);
            var okEnabled = new System.Collections.Generic.List<bool>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                GatewayForm dialog = Application.OpenForms.OfType<GatewayForm>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                var ok = (Button)dialog.Controls.Find("_okButton", true).Single();
                foreach (string name in new[] { "Remote", "Bench" })
                {
                    dialog.Controls.Find("_nameTextBox", true).Single().Text = name;
                    okEnabled.Add(ok.Enabled);
                }
                ok.PerformClick();
            };
            timer.Start();
            try
            {
                Run("run-command", CommandGuids.Elrevia.EditGatewayCommand.ToString());
                Assert.Equal(new[] { false, true }, okEnabled);
                Assert.Equal("Bench", gateway.Name);
            }
            finally
            {
                timer.Dispose();
                CloseEditor(form);
            }
        }

        /// <summary>Edit Gateway on a gateway of the drives' driver opens the host's options on the network scanner's
        /// page; settings changed there make the page scan the gateway again (which empties its devices).</summary>
        [Fact]
        public void EditGatewayOfTheDrivesDriverOpensTheScannerOptionsAndRescansWhenTheyChange()
        {
            IGateway gateway = OpenPageOnGateway("drive.devdesc.xml", "1060 0205", ObjectGuids.Mcs.GatewayDriver, out Form form);
            gateway.AddDeviceToCache(new TargetDescription(new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.3"), new FenveZa.ElreVia.Comms.Gateway.DeviceAddress(), 4096, 0x10600205, 1, "Drive A", "Drive"));
            var defaults = NetworkScannerOptionsHelper.NetworkScannerSettings;
            var shown = new System.Collections.Generic.List<string>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form options = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Text == "Options");
                if (options == null)
                    return;
                shown.Add(options.Controls.Find("_pageName", true).Single().Text);
                if (shown.Count == 2)
                    NetworkScannerOptionsHelper.NetworkScannerSettings = new FenveZa.Comms.Discovery.DiscoverySettings { EndAddress = "127.0.0.9" };
                options.DialogResult = DialogResult.OK;
            };
            timer.Start();
            try
            {
                Run("run-command", CommandGuids.Elrevia.EditGatewayCommand.ToString());
                Assert.Single(gateway.GetCachedDevices());
                Run("run-command", CommandGuids.Elrevia.EditGatewayCommand.ToString());
                Assert.Empty(gateway.GetCachedDevices());
                Assert.Equal(new[] { "Network Scanner", "Network Scanner" }, shown);
            }
            finally
            {
                timer.Dispose();
                NetworkScannerOptionsHelper.NetworkScannerSettings = defaults;
                CloseEditor(form);
            }
        }

        /// <summary>The drives' page with two drives the gateway holds (the first of the project's id, the second of the id given), opened.</summary>
        private static IGateway OpenPageWithDrives(string first, string second, int secondId, out Form form)
        {
            IGateway gateway = OpenPageOnGateway("drive.devdesc.xml", "1060 0205", ObjectGuids.Mcs.GatewayDriver, out form);
            foreach (var (address, id, name) in new[] { (first, 0x10600205, "Drive A"), (second, secondId, "Drive B") })
                gateway.AddDeviceToCache(new TargetDescription(new FenveZa.ElreVia.Comms.Gateway.DeviceAddress(address), new FenveZa.ElreVia.Comms.Gateway.DeviceAddress(), 4096, id, 1, name, "Drive"));
            CloseEditor(form);
            HostRunner.HostVerbs.OpenDeviceEditor("Drive", out ConnectorEditorFrame _, out form);
            return gateway;
        }

        /// <summary>Set Active Path refuses a device whose id differs from the project's (a prompt naming both devices, the
        /// address kept) and makes a device of that id the drive's address.</summary>
        [Fact]
        public void SetActivePathTakesTheAddressOfADeviceOfTheProjectsIdOnly()
        {
            OpenPageWithDrives("127.0.0.3", "127.0.0.4", 0x10600206, out Form form);
            var messages = (MessageService)SystemInstances.Engine.MessageService;
            string Address() => ((_3S.ElreVia.DeviceObject.IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive").ObjectGuid).Object).CommunicationSettings.Address?.ToString();
            try
            {
                string before = Address();
                Run("set-value", "_networkPathTreeTableView", "    Drive B (Drive) - 127.0.0.4");
                messages.Shown.Clear();
                Run("run-command", CommandGuids.Elrevia.SetActivePathCommand.ToString());
                // The other device by its name where an earlier test installed its description, else by its id.
                Assert.Matches(@"^Prompt: A device with another device id \(.+\) than this device \(.+\) already exists", Assert.Single(messages.Shown));
                Assert.Equal(before, Address());
                Run("set-value", "_networkPathTreeTableView", "    Drive A (Drive) - 127.0.0.3");
                Run("run-command", CommandGuids.Elrevia.SetActivePathCommand.ToString());
                Assert.Equal("127.0.0.3", Address());
            }
            finally
            {
                CloseEditor(form);
            }
        }

        /// <summary>Wink device makes the drive at the selected device's address identify itself; at an address where no
        /// drive answers nothing happens.</summary>
        [Fact]
        public void WinkDeviceMakesTheSelectedDriveIdentifyItself()
        {
            string network = Path.Combine(Path.GetTempPath(), "communication-page-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(network, "<Network><Device Address=\"127.0.0.23\" Name=\"Drive A\" Kind=\"Drive\" ProductId=\"205\" /></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            OpenPageWithDrives("127.0.0.23", "127.0.0.24", 0x10600205, out Form form);
            try
            {
                Run("set-value", "_networkPathTreeTableView", "    Drive A (Drive) - 127.0.0.23");
                Run("click", "Wink device");
                Run("click", "Wink device");
                Run("set-value", "_networkPathTreeTableView", "    Drive B (Drive) - 127.0.0.24");
                Run("click", "Wink device");
                var protocol = FenveZa.CommsServer.Protocol.EthernetProtocol();
                Assert.Equal(2, FenveZa.CommsServer.StandInDrive.Find(protocol, FenveZa.CommsServer.CommsAddress.CreateIPAddress("127.0.0.23")).Winks);
                Assert.Null(FenveZa.CommsServer.StandInDrive.Find(protocol, FenveZa.CommsServer.CommsAddress.CreateIPAddress("127.0.0.24")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
                File.Delete(network);
                CloseEditor(form);
            }
        }

        /// <summary>Settings / Communications opens the host's options on the comms timeouts page: OK stores what it holds,
        /// Cancel nothing.</summary>
        [Fact]
        public void TheSettingsMenuEditsTheCommsTimeoutsInTheOptions()
        {
            OpenPageOnGateway("drive.devdesc.xml", "1060 0205", ObjectGuids.Mcs.GatewayDriver, out Form form);
            try
            {
                Run("click", "Settings");
                Run("click", "Communications", "OK", "driveConnectionTimeoutSpinner=30");
                Assert.Equal(30000, FenveZa.CommsServer.ExternalTimeoutValues.DriveConnectionTimeout);
                Run("click", "Settings");
                Run("click", "Communications", "Cancel", "driveConnectionTimeoutSpinner=10");
                Assert.Equal(30000, FenveZa.CommsServer.ExternalTimeoutValues.DriveConnectionTimeout);
            }
            finally
            {
                FenveZa.CommsServer.ExternalTimeoutValues.SetDefaultValues();
                CloseEditor(form);
            }
        }
    }
}

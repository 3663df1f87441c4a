/*
 * The communication page of the device editor, the add-gateway command, the select-device service
 * and the network-node classes are tested here, each reached the way the host reaches it.
 * Project() builds a fresh project with two devices and leaves exactly one gateway, Gateway-1, and
 * the gateway and node counts asserted later rest on that. Tests that open an editor clear
 * Frame.ActiveView and close the form, so a later command or test does not find the page still in
 * front. Internal poller types are created and called by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Host;
using FenveZa.Devices.Editors;
using FenveZa.Devices.Editors.Models;
using FenveZa.MachineControlStudio.Common.Guids;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 031: the communication page of the device editor, its command customizations, the
    /// select-device service and the network node collection, reached as the host reaches them.</summary>
    [Collection("Host")]
    public class DevicesEditorsTests
    {
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(DevicesEditorsTests).Assembly.Location), "DevicesEditorsData", file);

        /// <summary>A project with a drive whose connector allows the page and one whose connector does not,
        /// and a gateway of the drive comms' driver (the page lists those).</summary>
        private static IGateway Project()
        {
            Run("new-project", "Comms");
            Run("import-device-description", "-", Data("drive.devdesc.xml"));
            Run("import-device-description", "-", Data("nopage.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0205", "1.0.0.0");
            Run("add-object", DeviceFactory, "-", "Other", "4096", "1060 0206", "1.0.0.0");
            // Gateways left over from earlier tests are removed first. Without this, the
            // single-gateway assertions and the node count of "1" would depend on the order in
            // which tests run.
            foreach (IGateway old in SystemInstances.OnlineMgr.GetGateways())
                SystemInstances.OnlineMgr.RemoveGateway(old.GatewayGuid);
            return SystemInstances.OnlineMgr.AddGateway("Gateway-1", ObjectGuids.Mcs.GatewayDriver, new GatewayParams());
        }

        private static CommunicationPage OpenPage(string device, out Form form)
        {
            // The editor frame is discarded. The cast with as yields null when the opened editor
            // has no communication page, and the "Other" device relies on that.
            HostRunner.HostVerbs.OpenDeviceEditor(device, out ConnectorEditorFrame _, out form);
            return HostRunner.HostVerbs.CommunicationEditor as CommunicationPage;
        }

        [Fact]
        public void TheDeviceEditorShowsTheGatewaysOnlyForADeviceWhoseConnectorAllowsThePage()
        {
            Project();
            // The form is opened even when there is no page, so it is closed here before the Drive
            // editor opens.
            Assert.Null(OpenPage("Other", out Form other));
            other.Close();
            CommunicationPage page = OpenPage("Drive", out Form form);
            Assert.Equal("Devices", page.Pages.Single().PageName);
            TreeTableView tree = page.Controls.Find("_networkPathTreeTableView", true).OfType<TreeTableView>().Single();
            // Each tree node is mapped back to its NetworkNode model to read the gateway name the
            // page shows.
            Assert.Equal(new[] { "Gateway-1" }, tree.Nodes.Select(n => ((NetworkNode)tree.GetModelNode(n)).Name));
            SystemInstances.Engine.Frame.ActiveView = null;
            form.Close();
        }

        [Fact]
        public void AddGatewayDoesNothingWhileThePageIsInFrontAndAddsOneOtherwise()
        {
            Project();
            OpenPage("Drive", out Form form);
            // While the Drive page is the active view, the command adds nothing, and the gateway
            // count stays at one.
            Run("run-command", CommandGuids.Elrevia.AddGatewayCommand.ToString(), "Gateway-2");
            Assert.Single(SystemInstances.OnlineMgr.GetGateways());
            SystemInstances.Engine.Frame.ActiveView = null;
            form.Close();
            // With the view cleared and the form closed, the same command adds Gateway-2 after
            // Gateway-1.
            Run("run-command", CommandGuids.Elrevia.AddGatewayCommand.ToString(), "Gateway-2");
            Assert.Equal(new[] { "Gateway-1", "Gateway-2" }, SystemInstances.OnlineMgr.GetGateways().Select(g => g.Name));
        }

        [Fact]
        public void TheSelectDeviceServiceAnswersNothingWhenTheDialogIsCancelled()
        {
            Project();
            var service = (ISelectDeviceService2)ComponentManager.Singleton.CreateInstance(new Guid("{2518DBFF-19C1-4041-9004-1CE6871406D2}"));
            // service.Invoke shows a modal dialog and blocks this thread. The WinForms timer ticks
            // inside the dialog's message loop: it waits until the dialog exists, stops itself so
            // it acts only once, records the tree's node count and then cancels the dialog.
            var timer = new Timer { Interval = 200 };
            string shown = null;
            timer.Tick += (s, e) =>
            {
                SelectOnlineDeviceDialog dialog = Application.OpenForms.OfType<SelectOnlineDeviceDialog>().FirstOrDefault();
                if (dialog == null)
                    return;
                timer.Stop();
                // Joining a single int yields just the count as a string, so "1" means the one
                // gateway Project() left.
                shown = string.Join(",", dialog.Controls.Find("_networkPathTreeTableView", true).OfType<TreeTableView>().Single().Nodes.Count);
                dialog.DialogResult = DialogResult.Cancel;
            };
            timer.Start();
            // On cancel, all three out values must come back null.
            service.Invoke(null, out string gateway, out ITargetDescription2 target, out IDeviceIdentification ident);
            Assert.Equal("1", shown);
            Assert.Null(gateway);
            Assert.Null(target);
            Assert.Null(ident);
        }

        /// <summary>Between the pings its driver allows (024's: one each 5 seconds) a gateway keeps the state its
        /// last ping gave.</summary>
        [Fact]
        public void AGatewayKeepsItsLastOnlineStateUntilItsNextPing()
        {
            var node = new GatewayNetworkNode(Project());
            // The poller type is internal and is created by reflection, with the node as its
            // constructor argument.
            object poller = Activator.CreateInstance(typeof(GatewayNetworkNode).Assembly.GetType("FenveZa.Devices.Editors.GatewayUpdateItem", true), node);
            void Update() => poller.GetType().GetMethod("UpdateOnlineState").Invoke(poller, null);
            Update();
            Update();
            Assert.Equal(OnlineState.Online, node.OnlineState);
            // The 1.1 s sleep stays well within the ping interval, so the third update must keep
            // the state from the last ping instead of falling back.
            System.Threading.Thread.Sleep(1100);
            Update();
            Assert.Equal(OnlineState.Online, node.OnlineState);
        }

        /// <summary>A gateway taken off the poll list while its ping is pending has that ping ended: its connection is
        /// closed and its state is unknown.</summary>
        [Fact]
        public void AGatewayTakenOffThePollListHasItsPendingPingEnded()
        {
            IGateway gateway = Project();
            var node = new GatewayNetworkNode(gateway);
            object list = Activator.CreateInstance(typeof(GatewayNetworkNode).Assembly.GetType("FenveZa.Devices.Editors.GatewayUpdateItemList", true));
            // Asking the list to update a node starts a ping, and that ping connects the gateway.
            list.GetType().GetMethod("UpdateOnlineState").Invoke(list, new object[] { node });
            Assert.True(gateway.IsConnected);
            // Removing the node while its ping is pending must disconnect the gateway and reset
            // its state to DontKnow.
            list.GetType().GetMethod("Remove").Invoke(list, new object[] { node });
            Assert.Equal((false, OnlineState.DontKnow), (gateway.IsConnected, node.OnlineState));
        }

        [Fact]
        public void TheNetworkNodeCollectionListsItsDevicesInOrderWithoutTheGateways()
        {
            IGateway gateway = Project();
            var nodes = (NetworkNodeCollection)ComponentManager.Singleton.CreateInstance(new Guid("{78EF6B51-60D0-4836-97A4-230DA543B9E5}"));
            // Each device node uses the device type 4096 and the id 0x10600205, which are the
            // Drive's "1060 0205" from Project(). Only the name differs.
            DeviceNetworkNode Device(string name) => new DeviceNetworkNode(new TargetDescription(null, null, 4096, 0x10600205, 1, name, "Drive"), 0x10600205, 4096, null, false);
            nodes.Add(Device("B"));
            nodes.Add(new GatewayNetworkNode(gateway));
            nodes.Insert(0, Device("A"));
            // Insert(0) puts A ahead of B. The gateway node is in the collection but does not
            // appear in Devices.
            Assert.Equal(new[] { "A", "B" }, nodes.Devices.Select(d => d.Name));
        }

        /// <summary>
        /// This description implements only ITargetDescription2 and returns null for its ident and
        /// addresses. The node's tree text therefore has to come from TypeName.
        /// </summary>
        private class Description2 : ITargetDescription2
        {
            public ITargetIdent Ident => null;
            public string Name => "A";
            public string TypeName => "Drive";
            public IDeviceAddress Address => null;
            public IDeviceAddress ParentAddress => null;
        }

        [Fact]
        public void ANodeOfADescriptionOfAnEarlierKindShowsItsType()
        {
            var node = new DeviceNetworkNode(new Description2(), 0x10600205, 4096, null, false);
            Assert.Equal("Drive", node.GetNodeData().TreeString);
        }
    }
}

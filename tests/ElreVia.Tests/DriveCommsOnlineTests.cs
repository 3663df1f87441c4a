/*
 * Checks the drive communications gateway, network helper, online commands and application monitor
 * inside the running host. The tests drive the host through HostRunner.Program.Run verbs and
 * Python scripts written to temp files. Drives come from an XML network file whose path is placed
 * in COMMS_NETWORK, and each test clears that variable in finally so later tests in the shared
 * "Host" collection see no network. Gateways, projects and logins live in host singletons, so each
 * test removes or logs out what it added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using DriveState = FenveZa.ElreVia.Comms.DriveStatus;
using FenveZa.MachineControlStudio.Common.Guids;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 024's gateway, network helper and online commands as the host joins them.</summary>
    [Collection("Host")]
    public class DriveCommsOnlineTests
    {
        /// <summary>
        /// The first element is the verb and the rest are its arguments. A false result fails the
        /// test at once. Exceptions are not caught, which is why the refusal tests call Program.Run
        /// directly.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static string Script(string text)
        {
            // A new guid in the file name keeps scripts from separate runs apart. The file is not
            // deleted afterwards.
            string file = Path.Combine(Path.GetTempPath(), "drive-comms-online-" + Guid.NewGuid().ToString("N") + ".py");
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>The gateway client offers the drives' gateway driver; 055's script lookup finds a gateway of it, not one of the host's own driver.</summary>
        [Fact]
        public void ScriptsFindTheGatewayOfTheDrivesGatewayDriver()
        {
            IOnlineManager manager = SystemInstances.OnlineMgr;
            // Gateways of the drives' driver left over from earlier tests are removed, so the
            // script's first lookup starts with none.
            foreach (IGateway old in manager.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver))
                manager.RemoveGateway(old.GatewayGuid);
            IGatewayDriver driver = manager.GetGatewayDriver(ObjectGuids.Mcs.GatewayDriver);
            Assert.Equal("FenveZa.ElreVia.Comms.Gateway.GatewayDriver", driver.GetType().FullName);
            // A gateway of the host's own driver is added first, so the lookup is seen to skip it.
            // drives starts as null so that finally can tell whether it was ever created.
            IGateway standard = manager.AddGateway("Standard", ObjectGuids.Elrevia.GatewayDriver, manager.CreateGatewayParams()), drives = null;
            try
            {
                Run("new-project", "GatewayLookup");
                // A failing assert in the script makes run-script report false, which Run turns
                // into a test failure.
                Run("run-script", Script("assert TestDeviceObject.getGatewayGuid() == ''"));
                drives = manager.AddGateway("Drives", ObjectGuids.Mcs.GatewayDriver, driver.CreateParams());
                // The new gateway's guid is passed as sys.argv[1], and the script compares it with
                // the lookup result as text.
                Run("run-script", Script("import sys\nassert TestDeviceObject.getGatewayGuid() == sys.argv[1]"), drives.GatewayGuid.ToString());
            }
            finally
            {
                // Both gateways are removed even on failure, so the online manager's gateway list
                // returns to what it was.
                manager.RemoveGateway(standard.GatewayGuid);
                if (drives != null)
                    manager.RemoveGateway(drives.GatewayGuid);
            }
        }

        /// <summary>The network helper describes a drive the discovery found, and makes the drive at an address identify itself (none there: nothing happens).</summary>
        [Fact]
        public void TheNetworkHelperDescribesAFoundDriveAndWinksTheDriveAtAnAddress()
        {
            string network = Path.Combine(Path.GetTempPath(), "drive-comms-online-" + Guid.NewGuid().ToString("N") + ".xml");
            // Two drives are listed, so a wink sent to the second can be told apart from any
            // effect on the first.
            File.WriteAllText(network, "<Network><Device Address=\"127.0.0.3\" Name=\"Drive A\" Kind=\"Drive\" ProductId=\"101\" /><Device Address=\"127.0.0.4\" Name=\"Drive B\" Kind=\"Drive\" ProductId=\"101\" /></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            try
            {
                var helper = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<FenveZa.ElreVia.Comms.INetworkHelper>(new Guid("D21D5B82-9644-43B7-A38F-1BA8CE04FC68"));
                var found = new FenveZa.Comms.Discovery.NetworkExplorer().DiscoverNode(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.3"));
                var details = helper.GetDeviceDetails(found);
                Assert.Equal(("Drive A", "127.0.0.3", 4096u, 0x10600065u), (details.Name, details.Address.ToString(), details.Type, details.Id.RawValue));
                foreach (string address in new[] { "127.0.0.4", "127.0.0.9" })
                {
                    var deviceAddress = new FenveZa.ElreVia.Comms.Gateway.DeviceAddress();
                    deviceAddress.SetAddress(address);
                    helper.Wink(deviceAddress);
                }
                Assert.Equal(1, StandInDrive.Find(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.4")).Winks);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>Device addresses made from their text alone (no baud rate) compare and order by their address.</summary>
        [Fact]
        public void DeviceAddressesMadeFromTextCompareByTheirAddress()
        {
            var address = new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.3");
            Assert.True(address.Equals(new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.3")));
            // .3 comes before .4, so CompareTo returns -1.
            Assert.Equal(-1, address.CompareTo(new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.4")));
        }

        /// <summary>"Reset and Start": the active application is reset and started; one stopped at a breakpoint is started as it is; a device selected is refused.</summary>
        [Fact]
        public void ResetAndStartStartsTheApplicationAndRefusesADevice()
        {
            const string Active = "98E865C3-2786-4E92-9A68-6366CF9CC5F9", Selected = "C2A69472-CBC6-4627-8330-B566E2127F88";
            // Any project left open is closed so that new-project starts from an empty workspace.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "ResetAndStart");
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App2");
            Run("active-application", "PLC/App");
            // One application is logged in stopped and the other at a breakpoint, covering both
            // starting states the command handles.
            Run("login", "PLC/App", "Stop");
            Run("login", "PLC/App2", "Breakpoint");
            // The first command acts on the active application, App. The second acts on the
            // selection passed in braces, App2.
            Run("run-command", Active);
            Run("select", "PLC/App2");
            Run("run-command", Selected, "{PLC/App2}");
            // Resolves an object path to its guid and reads that application's state from the
            // online manager.
            ApplicationState State(string path) => SystemInstances.OnlineMgr.GetApplication(HostRunner.Program.Find(path).ObjectGuid).ApplicationState;
            Assert.Equal((ApplicationState.Run, ApplicationState.Run), (State("PLC/App"), State("PLC/App2")));
            Run("select", "PLC");
            // With a device selected the command throws InvalidOperationException, so Program.Run
            // is called directly rather than through Run.
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("run-command", Selected, "{PLC}"));
            // Both applications are logged out so later tests in the collection start offline.
            Run("logout", "PLC/App");
            Run("logout", "PLC/App2");
        }
    
        /// <summary>The online service's application monitor polls the drive's status (10.101) on its own thread, reports it on the
        /// thread that started it (the program's window thread), and Stop ends it.</summary>
        [Fact]
        public void TheApplicationMonitorReportsTheDrivesStatusUntilItIsStopped()
        {
            string network = Path.Combine(Path.GetTempPath(), "drive-comms-online-" + Guid.NewGuid().ToString("N") + ".xml");
            // The drive's parameter 10.101 holds 3, which the monitor must report as a status.
            File.WriteAllText(network, "<Network><Device Address=\"127.0.0.3\" Name=\"D\" Kind=\"Drive\"><Parameter Menu=\"10\" Number=\"101\" Value=\"3\" /></Device></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            // A Windows Forms synchronization context is installed so that the monitor posts its
            // reports to this thread. They are only delivered when DoEvents pumps messages, and
            // the earlier context is restored in finally.
            System.Threading.SynchronizationContext before = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            try
            {
                var service = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<INgaOnlineService>(ObjectGuids.Mcs.NgaOnlineService);
                Assert.True(service.Connect(new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.3")));
                INgaApplicationMonitor monitor = service.GetApplicationMonitor();
                var statuses = new List<DriveState>();
                monitor.MonitorUpdate += result => statuses.Add(result.DriveStatus);
                // Only the drive status is monitored, polled every 50 ms.
                monitor.Start(new List<ApplicationMonitorItems> { ApplicationMonitorItems.DriveStatus }, 50);
                // The loop pumps messages until the first report arrives or 10 seconds pass. If
                // nothing arrives, First() below throws.
                for (DateTime end = DateTime.Now.AddSeconds(10); statuses.Count == 0 && DateTime.Now < end;)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                monitor.Stop();
                Assert.False(monitor.IsMonitoring);
                // The value 3 from the file arrives as DriveState.Scan.
                Assert.Equal(DriveState.Scan, statuses.First());
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(before);
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }
    }
}

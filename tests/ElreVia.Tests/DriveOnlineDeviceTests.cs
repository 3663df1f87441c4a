/*
 * Tests three components made through the component manager by GUID: the drive online device
 * wrapper, the I/O online device wrapper and the I/O trip manager. Each test writes a network file
 * into a fresh temp folder, points COMMS_NETWORK at it and builds a project through the host
 * runner. Each wrapper is initialised with the device object's GUID and the host's online device
 * before any call. Every finally block clears COMMS_NETWORK. The first test also removes
 * drives-gateway gateways before and after, because it asserts that exactly one exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Guids;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 024's online device classes (wrapping the host's online device) and the I/O coupler's trip manager,
    /// against devices of the CommsServer network stand-in.</summary>
    [Collection("Host")]
    public class DriveOnlineDeviceTests
    {
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>NgaOnlineDevice: a connection finds or creates the drives gateway and keeps it on the device; a handler of
        /// BeforeDeviceLogin vetoes the login; the project archive's download first deletes the old archive on the drive.</summary>
        [Fact]
        public void TheNgaOnlineDeviceConnectsThroughTheDrivesGatewayAndReplacesTheArchive()
        {
            string folder = Path.Combine(Path.GetTempPath(), "drive-online-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.3\" Capacity=\"1048576\" /></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            IOnlineManager manager = SystemInstances.OnlineMgr;
            // Stale gateways of this driver are removed first, because the Single call below
            // requires exactly one after the connect.
            foreach (IGateway old in manager.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver))
                manager.RemoveGateway(old.GatewayGuid);
            try
            {
                SystemInstances.Engine.Projects.PrimaryProject?.Close();
                Run("new-project", Path.Combine(folder, "P"));
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(DriveOnlineDeviceTests).Assembly.Location), "ApplicationsProgrammingData", "drive.devdesc.xml"));
                // The id 1060 0205 with type 4096 matches the packaged drive description imported
                // just before.
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0205", "1.0.0.0");
                Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", "127.0.0.3");
                Run("call", "/Drive", "get_CommunicationSettings");
                Run("call", "-", "set_Address", "$address");
                Guid deviceGuid = HostRunner.Program.Find("Drive").ObjectGuid;
                // The wrapper is created by GUID and is unusable until Initialize gives it the
                // device's GUID and the host's online device.
                var device = ComponentManager.Singleton.CreateInstance<IOnlineDevice23>(new Guid("FA8C3627-CF8A-4E96-B0EF-0C4801443CF2"));
                ((IOnlineDeviceWrapper)device).Initialize(deviceGuid, manager.GetOnlineDevice(deviceGuid));

                // While Veto is attached, SharedConnect throws the handler's exception with its
                // message unchanged and the device stays disconnected.
                device.BeforeDeviceLogin += Veto;
                Assert.Equal("no drives today", Assert.Throws<OperationCanceledException>(() => device.SharedConnect(this)).Message);
                Assert.False(device.IsConnected);
                device.BeforeDeviceLogin -= Veto;
                // The test instance is the owner passed to SharedConnect, and the same owner is
                // released by SharedDisconnect at the end.
                device.SharedConnect(this);
                Assert.True(device.IsConnected);
                // Single throws on zero or several matches, so this proves the connect made
                // exactly one gateway. The next line checks that its GUID was stored in the
                // device's CommunicationSettings.Gateway.
                IGateway gateway = manager.GetGateways().Single(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver);
                Assert.Equal(gateway.GatewayGuid, ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, deviceGuid).Object).CommunicationSettings.Gateway);

                StandInDrive drive = StandInDrive.Find(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.3"));
                // An old archive is placed under /fs/uf on the drive, so the download can be seen
                // to delete it first.
                drive.Files["/fs/uf/Archive.prj"] = Encoding.ASCII.GetBytes("old");
                var download = (IFileDownload)device.CreateFileDownload(new MemoryStream(Encoding.ASCII.GetBytes("new")), "Archive.prj");
                download.EndDownload(download.BeginDownload(true, null, null));
                Assert.False(drive.Files.ContainsKey("/fs/uf/Archive.prj"));
                // The cast to the host's OnlineDevice reaches its Files, where the new archive
                // content is expected under the plain name.
                Assert.Equal("new", Encoding.ASCII.GetString(((_3S.ElreVia.Host.OnlineDevice)manager.GetOnlineDevice(deviceGuid)).Files["Archive.prj"]));
                device.SharedDisconnect(this);
                Assert.False(device.IsConnected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
                foreach (IGateway added in manager.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver))
                    manager.RemoveGateway(added.GatewayGuid);
            }
        }

        /// <summary>IoOnlineDevice: a coupler (an EMU) at the device's address is logged in with its one application;
        /// another kind of device there, or none, is refused.</summary>
        [Fact]
        public void TheIoOnlineDeviceLogsInOnlyToACouplerAtTheDevicesAddress()
        {
            string folder = Path.Combine(Path.GetTempPath(), "io-online-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // There are three cases: an EMU at .5, a Drive at .6, and nothing at .9.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.5\" Kind=\"EMU\" /><Device Address=\"127.0.0.6\" Kind=\"Drive\" /></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            try
            {
                SystemInstances.Engine.Projects.PrimaryProject?.Close();
                Run("new-project", Path.Combine(folder, "P"));
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(DriveOnlineDeviceTests).Assembly.Location), "IoCouplerData", "coupler.devdesc.xml"));
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Coupler", "42002", "0300 0001", "1.0.0.0");
                Guid deviceGuid = HostRunner.Program.Find("Coupler").ObjectGuid;
                var device = ComponentManager.Singleton.CreateInstance<IOnlineDevice17>(new Guid("193A6F40-36DF-4630-BBF4-1226CA1566B7"));
                ((IOnlineDeviceWrapper)device).Initialize(deviceGuid, SystemInstances.OnlineMgr.GetOnlineDevice(deviceGuid));
                // The same wrapper is reused and only the address is changed before each connect.
                foreach (string address in new[] { "127.0.0.5", "127.0.0.6", "127.0.0.9" })
                {
                    Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", address);
                    Run("call", "/Coupler", "get_CommunicationSettings");
                    Run("call", "-", "set_Address", "$address");
                    if (address == "127.0.0.5")
                    {
                        device.SharedConnect(this);
                        // The tuple compares the connected flag, session id 17 and the joined
                        // application list in one assertion.
                        Assert.Equal((true, 17, "Configuration"), (device.IsConnected, device.SessionId, string.Join(",", device.ReadApplicationList())));
                        device.SharedDisconnect(this);
                        Assert.False(device.IsConnected);
                    }
                    else
                        Assert.Contains(address == "127.0.0.6" ? "Unexpected device type" : "Timeout attempting to connect to 127.0.0.9", Assert.ThrowsAny<Exception>(() => device.SharedConnect(this)).Message);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>IoTripManager: polls the coupler's error register (0x1001), names the newest error (0x1003.1: slot 3,
        /// trip 0x105) from its own description's trip data, even once another manager is made, resets the coupler
        /// (0x2002); stopped, no trip is active.</summary>
        [Fact]
        public void TheIoTripManagerReportsTheCouplersNewestErrorAndResetsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "io-trips-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string data = Path.Combine(Path.GetDirectoryName(typeof(DriveOnlineDeviceTests).Assembly.Location), "IoCouplerData", "coupler.devdesc.xml");
            // The trip data is put into the copied description's DeviceInfo. If that element's
            // text is not found verbatim, no trip data is added and the caption check fails.
            File.WriteAllText(Path.Combine(folder, "coupler.xml"), File.ReadAllText(data).Replace("<DeviceInfo Name=\"RTMoE IO coupler\" Vendor=\"Example\" />",
                "<DeviceInfo Name=\"RTMoE IO coupler\" Vendor=\"Example\"><Custom><CTData><TripData><Mnemonic><Trip Value=\"0x105\" Caption=\"T105\" /></Mnemonic>" +
                "<Languages><Language><Text Id=\"T105\">Module in slot {0} lost</Text></Language></Languages></TripData></CTData></Custom></DeviceInfo>"));
            // All three parameters sit at slot -1. Menu 8194 (0x2002), number 0, starts at 0 and
            // is the value read back after the reset.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.5\" Kind=\"EMU\"><Parameter Slot=\"-1\" Menu=\"4097\" Number=\"0\" Value=\"1\" Type=\"uint\" />" +
                "<Parameter Slot=\"-1\" Menu=\"4099\" Number=\"1\" Value=\"50331909\" Type=\"uint\" /><Parameter Slot=\"-1\" Menu=\"8194\" Number=\"0\" Value=\"0\" /></Device></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            // The manager is created before try so that finally can always stop its monitoring.
            var trips = ComponentManager.Singleton.CreateInstance<FenveZa.ElreVia.Comms.Trips.ITripManager>(ObjectGuids.Mcs.IoTripManagerGuid);
            try
            {
                SystemInstances.Engine.Projects.PrimaryProject?.Close();
                Run("new-project", Path.Combine(folder, "P"));
                Run("import-device-description", "-", Path.Combine(folder, "coupler.xml"));
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Coupler", "42002", "0300 0001", "1.0.0.0");
                Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", "127.0.0.5");
                Run("call", "/Coupler", "get_CommunicationSettings");
                Run("call", "-", "set_Address", "$address");
                // Initialise must receive the coupler's object before StartMonitoring.
                trips.Initialise(SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Coupler").ObjectGuid));
                trips.StartMonitoring();
                // The loop polls at most 50 times 100 ms, about 5 seconds, and stops early once a
                // trip is seen. Without a trip, ActiveTrip is null and ?. makes the next assertion
                // fail rather than throw.
                for (int i = 0; i < 50 && !trips.IsTripped; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal("Module in slot 3 lost", trips.ActiveTrip?.Caption);
                // A manager made for another device keeps its own trip data.
                ComponentManager.Singleton.CreateInstance<FenveZa.ElreVia.Comms.Trips.ITripManager>(ObjectGuids.Mcs.IoTripManagerGuid);
                // The caption must be unchanged after a second manager was created.
                Assert.Equal("Module in slot 3 lost", trips.ActiveTrip?.Caption);
                // The reset must return true and write 1 to dictionary object 0x2002 sub 0, as the
                // read of INTData shows.
                Assert.True(trips.ResetDrive());
                Assert.Equal(1, StandInDrive.Find(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.5")).Read(ParameterID.CANDictionaryObject(0x2002, 0)).INTData);
            }
            finally
            {
                trips.StopMonitoring();
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
            // This check runs after finally, so it sees the manager after StopMonitoring.
            Assert.False(trips.IsTripped);
        }

        /// <summary>
        /// Cancel takes the exception that SharedConnect throws, which is how the asserted message
        /// reaches the test.
        /// </summary>
        private static void Veto(object sender, OnlineCancelEventArgs e) => e.Cancel(new OperationCanceledException("no drives today"));
    }
}

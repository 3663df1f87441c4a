/*
 * Exercises a drive's online chain end to end. Each test writes a network file and a device
 * description into a fresh temp folder and points COMMS_NETWORK at the network file. It then
 * builds a project with one drive through DriveOnTheDrivesGateway and works against the drive
 * found at the configured address. The tests share the host's primary project and online manager,
 * so every finally block clears COMMS_NETWORK and removes each gateway of the drives' gateway
 * driver. Run fails the test on any host command that returns false.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Online;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.Common.Guids;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 024's own online chain for a drive (CTOnlineDevice over DupOnlineServices), created by the host's online
    /// manager for a drive whose type names it, against drives of the CommsServer network stand-in.</summary>
    [Collection("Host")]
    public class DriveOnlineChainTests
    {
        /// <summary>
        /// The first element is the verb and the rest are its arguments, so calling Run with no
        /// arguments throws on verb[0] instead of failing an assertion.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static void SetAddress(string address)
        {
            // Order matters: the address value is made first and kept as $address, and set_Address
            // on '-' then acts on the settings that the get_CommunicationSettings call just before
            // it returned.
            Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", address);
            Run("call", "/Drive", "get_CommunicationSettings");
            Run("call", "-", "set_Address", "$address");
        }

        /// <summary>A new project with the drive of the description in the folder, whose type names 024's online device, on a
        /// gateway of the drives' gateway driver, at the address.</summary>
        private static void DriveOnTheDrivesGateway(string folder, string id, string address)
        {
            // Closing any open primary project lets new-project start from nothing; the
            // null-conditional covers the case where no project is open yet.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", Path.Combine(folder, "P"));
            Run("import-device-description", "-", Path.Combine(folder, "drive.xml"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", id, "1.0.0.0");
            // This target setting makes the online manager create the custom online device for the
            // drive rather than its default one; the first test checks this through the type name
            // CTOnlineDevice.
            Run("target-setting", "Drive", _3S.ElreVia.Host.OnlineManager.CustomOnlineDeviceSetting, "{6F3007CA-6CD2-4e8d-BB37-3A2B67C2386C}");
            IOnlineManager manager = SystemInstances.OnlineMgr;
            // The new gateway's GUID is written into the drive's communication settings next, and
            // the finally blocks find gateways to remove by this same driver GUID.
            IGateway gateway = manager.AddGateway("Drives", ObjectGuids.Mcs.GatewayDriver, manager.CreateGatewayParams());
            Run("call", "/Drive", "get_CommunicationSettings");
            Run("call", "-", "set_Gateway", gateway.GatewayGuid.ToString());
            // The address is set last, after the gateway is already in the settings.
            SetAddress(address);
        }

        /// <summary>Login identifies the drive, a file download writes the drive's user program, an upload reads it back,
        /// a variable written goes into the program's heap and is monitored from there (one beyond the heap is not) and
        /// the program is deleted (once: then there is none); a drive
        /// of another type at the address is refused.</summary>
        [Fact]
        public void TheDrivesOnlineDeviceLogsInTransfersTheProgramAndRefusesADriveOfAnotherType()
        {
            // A GUID in the folder name keeps files from earlier or parallel runs out of this
            // test's network and project.
            string folder = Path.Combine(Path.GetTempPath(), "drive-chain-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Drive A at .7 has ProductId 1303, which matches the description. Drive B at .8
            // differs only in ProductId 1304 and is used at the end to provoke the refused
            // connect.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.7\" Name=\"Drive A\" Kind=\"Drive\" ProductId=\"1303\" DerivativeId=\"0\" Version=\"fw=01020304;img=17\" />"
                + "<Device Address=\"127.0.0.8\" Name=\"Drive B\" Kind=\"Drive\" ProductId=\"1304\" DerivativeId=\"0\" Version=\"fw=01020304;img=17\" /></Network>");
            File.WriteAllText(Path.Combine(folder, "drive.xml"), "<DeviceDescription><Device><DeviceIdentification Type=\"4096\" Id=\"1060 0517\" Version=\"1.0.0.0\" /><DeviceInfo Name=\"Drive 517\" Vendor=\"FenveZa\"><Custom><CTData>"
                + "<CTDeviceIdentification><Product>1303</Product><Derivative>0</Derivative><Type>Drive</Type></CTDeviceIdentification>"
                + "<ProgramImageInfo><UserProgramImageID>12</UserProgramImageID></ProgramImageInfo></CTData></Custom></DeviceInfo></Device></DeviceDescription>");
            // COMMS_NETWORK is process-wide, so it is reset to null in the finally block to keep
            // later tests from reading this file.
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            IOnlineManager manager = SystemInstances.OnlineMgr;
            try
            {
                DriveOnTheDrivesGateway(folder, "1060 0517", "127.0.0.7");
                // The cast to IOnlineDevice5 throws if the manager returned a device without that
                // interface.
                var device = (IOnlineDevice5)manager.GetOnlineDevice(HostRunner.Program.Find("Drive").ObjectGuid);
                Assert.Equal("CTOnlineDevice", device.GetType().Name);

                device.Connect();
                Assert.True(device.IsConnected);
                // The node name comes from the network file's Name attribute of the device at .7.
                device.GetTargetIdent(out _, out _, out string node);
                Assert.Equal("Drive A", node);
                var download = (IFileDownload)device.CreateFileDownload(new MemoryStream(Encoding.ASCII.GetBytes("program 1")), "/sys/prog/user");
                // The asynchronous pair is completed at once by passing BeginDownload's result
                // straight to EndDownload, with no callback or state.
                download.EndDownload(download.BeginDownload(false, null, null));
                // Find looks up the network's device by the same protocol and address, so the test
                // can inspect the files the download wrote.
                StandInDrive drive = StandInDrive.Find(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.7"));
                Assert.Equal("program 1", Encoding.ASCII.GetString(drive.Files["/sys/prog/user"]));
                // Each following step, upload and then services, runs on a fresh connection.
                device.Disconnect();
                device.Connect();
                var read = new MemoryStream();
                var upload = (IFileUpload)device.CreateFileUpload(read, "/sys/prog/user");
                upload.EndUpload(upload.BeginUpload(false, null, null));
                Assert.Equal("program 1", Encoding.ASCII.GetString(read.ToArray()));
                device.Disconnect();
                device.Connect();
                var services = FenveZa.Elrevia.Comms.DupOnlineServices.GetOnlineService(device);
                // Two bytes, 42 and 1, are written at 16. The first expression reads 2 bytes at 16
                // back in absolute mode, while the second points at 0xFFFF for 4 bytes.
                Assert.True(services.WriteVariables(new[] { new Variable(16, new byte[] { 42, 1 }) }));
                var watched = new FenveZa.Comms.DupMessages.DupMonitoringExpression(1, 16, 0, HeapReadModes.Absolute, 2);
                var beyond = new FenveZa.Comms.DupMessages.DupMonitoringExpression(2, 0xFFFF, 0, HeapReadModes.Absolute, 4);
                // The call returns true even though one expression fails; results land in each
                // expression's own Value or ErrorCode.
                Assert.True(services.ReadMonitoringValues(new DupMonitoringExpressionsList { watched, beyond }));
                Assert.Equal(new byte[] { 42, 1 }, watched.Value);
                Assert.Equal(MonitoringErrorCode.Unknown, beyond.ErrorCode);
                // The first delete removes /sys/prog/user and returns true. The second returns
                // false because no program is left.
                Assert.True(services.DeleteUserProgram());
                Assert.False(drive.Files.ContainsKey("/sys/prog/user"));
                Assert.False(services.DeleteUserProgram());
                device.Disconnect();

                // Only the address changes while the same device object stays. Drive B's ProductId
                // 1304 does not match the description's 1303, so Connect throws
                // TargetMismatchException2 and leaves the device disconnected.
                SetAddress("127.0.0.8");
                Assert.Throws<TargetMismatchException2>(() => device.Connect());
                Assert.False(device.IsConnected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
                // The filter by driver GUID also removes gateways that an earlier failed test may
                // have left.
                foreach (IGateway added in manager.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver))
                    manager.RemoveGateway(added.GatewayGuid);
            }
        }

        /// <summary>Source Upload for the project's device reads the archive that a download left on the selected drive into
        /// the project's folder and opens it as the primary project; an archive that is no project is refused.</summary>
        [Fact]
        public void SourceUploadOpensTheArchiveOfTheSelectedDrive()
        {
            string folder = Path.Combine(Path.GetTempPath(), "drive-source-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The single drive D at .10 has ProductId 1305, matching the Product written into the
            // description below.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.10\" Name=\"Drive D\" Kind=\"Drive\" ProductId=\"1305\" DerivativeId=\"0\" Version=\"fw=01020304;img=17\" /></Network>");
            File.WriteAllText(Path.Combine(folder, "drive.xml"), "<DeviceDescription><Device><DeviceIdentification Type=\"4096\" Id=\"1060 0519\" Version=\"1.0.0.0\" /><DeviceInfo Name=\"Drive 519\" Vendor=\"FenveZa\"><Custom><CTData>"
                + "<CTDeviceIdentification><Product>1305</Product><Derivative>0</Derivative><Type>Drive</Type></CTDeviceIdentification>"
                + "<ProgramImageInfo><UserProgramImageID>12</UserProgramImageID></ProgramImageInfo></CTData></Custom></DeviceInfo></Device></DeviceDescription>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            IOnlineManager manager = SystemInstances.OnlineMgr;
            try
            {
                DriveOnTheDrivesGateway(folder, "1060 0519", "127.0.0.10");
                var device = (IOnlineDevice5)manager.GetOnlineDevice(HostRunner.Program.Find("Drive").ObjectGuid);
                // Each call connects, leaves one file named Archive.prj on the drive with the
                // given text, and disconnects again before the upload command runs.
                void LeaveArchive(string content)
                {
                    device.Connect();
                    var download = (IFileDownload)device.CreateFileDownload(new MemoryStream(Encoding.ASCII.GetBytes(content)), "Archive.prj");
                    download.EndDownload(download.BeginDownload(false, null, null));
                    device.Disconnect();
                }
                // The upload command acts on the selected object, so Drive is selected before it
                // runs.
                Run("select", "Drive");
                // The command argument is the full type name of SourceControllerType followed by
                // .ProjectDevice.
                string projectDevice = typeof(FenveZa.ElreVia.Comms.SourceControllerType).FullName + ".ProjectDevice";

                // The current project is kept so that the refusal can be checked by reference
                // identity.
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                LeaveArchive("no project");
                // The text "no project" is no project, so the upload is refused and the same
                // project instance stays primary.
                Run("run-command", "5637CD44-CB3D-4F7C-BA9A-80E81482CD7B", projectDevice);
                Assert.Same(project, SystemInstances.Engine.Projects.PrimaryProject);
                // File.Delete does not throw on a missing file. It clears any Drive.prj the
                // refused upload may have written before the second upload writes it.
                File.Delete(Path.Combine(folder, "Drive.prj"));

                LeaveArchive("<Project />");
                Run("run-command", "5637CD44-CB3D-4F7C-BA9A-80E81482CD7B", projectDevice);
                // The opened project takes its name from Drive.prj, and the file holds exactly the
                // bytes left on the drive.
                Assert.Equal("Drive", SystemInstances.Engine.Projects.PrimaryProject.Name);
                Assert.Equal("<Project />", File.ReadAllText(Path.Combine(folder, "Drive.prj")));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
                foreach (IGateway added in manager.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver))
                    manager.RemoveGateway(added.GatewayGuid);
            }
        }

        /// <summary>The DUP online application logs in through the drive's online device, reads its program's information
        /// (a string the program does not hold is reported as not stored), starts and stops the drive's user program (11.47),
        /// reads its status (a program loaded) and logs out.</summary>
        [Fact]
        public void TheDupOnlineApplicationReadsItsInformationStartsAndStopsTheDrivesProgram()
        {
            string folder = Path.Combine(Path.GetTempPath(), "drive-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Drive C starts with the bool parameter at menu 11, number 47 set to 0. ProgramInfo
            // number 3 holds the string later read as the application's author.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.9\" Name=\"Drive C\" Kind=\"Drive\" ProductId=\"1304\" DerivativeId=\"0\" Version=\"fw=01020304;img=17\">"
                + "<Parameter Menu=\"11\" Number=\"47\" Value=\"0\" Type=\"bool\" /><ProgramInfo Number=\"3\">Anna Berg</ProgramInfo></Device></Network>");
            // The packaged description is loaded from the test output folder. The Replace calls
            // change its id to 1060 0518 and its product to 1304 with derivative 0, so it matches
            // Drive C and the add-object call. If either text is not found verbatim, Replace
            // leaves it unchanged.
            string description = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(DriveOnlineChainTests).Assembly.Location), "ApplicationsProgrammingData", "drive.devdesc.xml"));
            File.WriteAllText(Path.Combine(folder, "drive.xml"), description.Replace("Id=\"1060 0205\"", "Id=\"1060 0518\"").Replace("<Product>205</Product>", "<Product>1304</Product><Derivative>0</Derivative>"));
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            IOnlineManager manager = SystemInstances.OnlineMgr;
            // The application is declared outside try and starts as null, so finally can dispose
            // it with ?. even if creation failed.
            ICustomOnlineApplication application = null;
            try
            {
                DriveOnTheDrivesGateway(folder, "1060 0518", "127.0.0.9");
                application = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<ICustomOnlineApplication>(new Guid("9AF44281-8DCD-46ab-91C2-9A82BC8B2313"));
                // Initialize binds the application to the Application object under Drive/Plc Logic
                // before Login is called.
                application.Initialize((IOnlineApplicationObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive/Plc Logic/Application").ObjectGuid).Object);
                var online = (IOnlineApplication14)application;

                Assert.True(online.Login(false));
                Assert.True(online.IsLoggedIn);
                // The casts to the concrete application and info types reach ReadApplicationInfo
                // and its fields, which the interfaces do not offer.
                var info = (FenveZa.Comms.DupMessages.DupApplicationInfo)((FenveZa.Elrevia.Comms.DupOnlineApplication)online).ReadApplicationInfo();
                Assert.Equal("Anna Berg", info.Author);
                // The program holds no version string, so the reported text marks it as not
                // stored.
                Assert.Equal("Not stored in drive", info.Version);
                StandInDrive drive = StandInDrive.Find(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.9"));
                online.Start();
                // The parameter is keyed by the tuple (0, 11, 47). Start sets it true and Stop
                // sets it back to false.
                Assert.True(drive.Parameters[Tuple.Create(0, 11, 47)].BOOLEANData);
                online.Stop();
                Assert.False(drive.Parameters[Tuple.Create(0, 11, 47)].BOOLEANData);
                var services = FenveZa.Elrevia.Comms.DupOnlineServices.GetOnlineService(manager.GetOnlineDevice(HostRunner.Program.Find("Drive").ObjectGuid));
                // The value starts at download, so the later equality proves the handler ran and
                // overwrote it.
                OperatingState reported = OperatingState.download;
                // The handler must be attached before ReadStatus, and the assertion relies on
                // ReadStatusDone being raised during that call.
                services.ReadStatusDone += (state, operating, area, offset) => reported = operating;
                Assert.True(services.ReadStatus());
                Assert.Equal(OperatingState.program_loaded, reported);
                online.Logout();
                Assert.False(online.IsLoggedIn);
            }
            finally
            {
                (application as IDisposable)?.Dispose();
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
                foreach (IGateway added in manager.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver))
                    manager.RemoveGateway(added.GatewayGuid);
            }
        }

        /// <summary>A login of the DUP online application that the drive's online service refuses (a file download
        /// left it without its link while the drive stays connected) is reported as failed and keeps no share of the
        /// drive's connection: once the drive disconnects, it connects afresh.</summary>
        [Fact]
        public void TheDupOnlineApplicationReportsARefusedLoginAndLetsTheDriveGo()
        {
            string folder = Path.Combine(Path.GetTempPath(), "drive-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // This is the same drive C, without any parameter or program information.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.9\" Name=\"Drive C\" Kind=\"Drive\" ProductId=\"1304\" DerivativeId=\"0\" Version=\"fw=01020304;img=17\" /></Network>");
            string description = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(DriveOnlineChainTests).Assembly.Location), "ApplicationsProgrammingData", "drive.devdesc.xml"));
            File.WriteAllText(Path.Combine(folder, "drive.xml"), description.Replace("Id=\"1060 0205\"", "Id=\"1060 0518\"").Replace("<Product>205</Product>", "<Product>1304</Product><Derivative>0</Derivative>"));
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            IOnlineManager manager = SystemInstances.OnlineMgr;
            ICustomOnlineApplication application = null;
            try
            {
                DriveOnTheDrivesGateway(folder, "1060 0518", "127.0.0.9");
                var device = (IOnlineDevice5)manager.GetOnlineDevice(HostRunner.Program.Find("Drive").ObjectGuid);
                // The connection and file download happen before the application exists. This is
                // the state in which the online service refuses the application's login.
                device.Connect();
                var download = (IFileDownload)device.CreateFileDownload(new MemoryStream(Encoding.ASCII.GetBytes("program 1")), "/sys/prog/user");
                download.EndDownload(download.BeginDownload(false, null, null));
                application = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<ICustomOnlineApplication>(new Guid("9AF44281-8DCD-46ab-91C2-9A82BC8B2313"));
                application.Initialize((IOnlineApplicationObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive/Plc Logic/Application").ObjectGuid).Object);
                var online = (IOnlineApplication14)application;

                // A refused login must return false and leave IsLoggedIn false rather than throw.
                Assert.False(online.Login(false));
                Assert.False(online.IsLoggedIn);
                // After the owner disconnects, a new Connect must succeed. A share kept by the
                // failed login would otherwise hold onto the old connection.
                device.Disconnect();
                device.Connect();
                Assert.True(device.IsConnected);
                device.Disconnect();
            }
            finally
            {
                (application as IDisposable)?.Dispose();
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
                foreach (IGateway added in manager.GetGateways().Where(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver))
                    manager.RemoveGateway(added.GatewayGuid);
            }
        }
    }
}

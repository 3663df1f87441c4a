/*
 * Tests the drive communications plug-in against a drive described by a network file in a temp
 * folder. Network writes that file and points COMMS_NETWORK at it. Project then builds a project
 * in the same folder with a drive at a given address. Each test either runs host verbs (download,
 * run-command, run-script) or creates plug-in components directly. It then asserts on files
 * written, messages stored for the device, or values read back from the drive. Download checks run
 * with the engine's Frame set to null and restore it in finally. Every test clears COMMS_NETWORK
 * in finally so the shared host sees no network afterwards.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.MonitoringProviders;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Parts 024/025: the drive communications plug-in and its script driver, against a drive of the
    /// CommsServer network stand-in (made in a temp folder) that keeps its parameters and files.</summary>
    [Collection("Host")]
    public class DriveCommsTests
    {
        /// <summary>
        /// DeviceFactory is the factory guid that add-object uses for drives. DeviceAddress is the
        /// type guid of the address object that Project creates with "call".
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", DeviceAddress = "08E5A365-A897-4653-BB01-31E3CBFF41D1";
        /// <summary>
        /// App is the object path of the drive's application. GenerateCode is the guid of the
        /// command run by run-command.
        /// </summary>
        private const string App = "Drive/Plc Logic/Application", GenerateCode = "B3704E3B-59E5-442E-A10B-CC3CB5939238";

        /// <summary>
        /// Test data is read from the ApplicationsProgrammingData folder beside the test assembly.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(DriveCommsTests).Assembly.Location), "ApplicationsProgrammingData", file);

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>A temp folder with the network file: the drive at 127.0.0.3 with its enable (10.02) as given.</summary>
        private static string Network(bool bEnabled)
        {
            // Each call gets its own folder, which also holds the project and any output files.
            string folder = Path.Combine(Path.GetTempPath(), "drivecomms_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The drive has its enable 10.02 as a bool, parameter 0.00 at 0, and 1.06 at 1500,
            // which later tests read back. Its Capacity is the storage size the module test
            // expects.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.3\" Name=\"D\" Kind=\"Drive\" Capacity=\"1048576\">" +
                "<Parameter Menu=\"10\" Number=\"2\" Value=\"" + (bEnabled ? 1 : 0) + "\" Type=\"bool\" /><Parameter Menu=\"0\" Number=\"0\" Value=\"0\" />" +
                "<Parameter Menu=\"1\" Number=\"6\" Value=\"1500\" /></Device></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            return folder;
        }

        /// <summary>A new project (in the folder) with the drive of drive.devdesc.xml at the address, given as 024's device address.</summary>
        private static void Project(string folder, string address, string device = "Drive", string description = "drive.devdesc.xml", string id = "1060 0205")
        {
            // Any open project is closed first, so the new one becomes the primary project.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", Path.Combine(folder, "P"));
            Run("import-device-description", "-", Data(description));
            Run("add-object", DeviceFactory, "-", device, "4096", id, "1.0.0.0");
            // These three calls give the device its address as a DeviceAddress object, set through
            // its communication settings.
            Run("call", "$address=" + DeviceAddress, "SetAddress", address);
            Run("call", "/" + device, "get_CommunicationSettings");
            Run("call", "-", "set_Address", "$address");
        }

        [Fact]
        public void GenerateCodeForADriveAsksTheCompatibilityHelperForItsBootApplicationsExtension()
        {
            string folder = Network(false);
            try
            {
                Project(folder, "127.0.0.3");
                // A Clock task is added under the application's task configuration, so the
                // compiled code has a task to run.
                Run("add-object", "22D01865-843E-472E-9021-00B99C576FA4", App + "/TaskConfiguration", "Clock");
                // The memory area is made to hold both data and code with 64 KiB, so code
                // generation has room to place the application.
                Run("target-setting", "Drive", "memory-layout\\areas\\area_0\\flags", "Data, Code");
                Run("target-setting", "Drive", "memory-layout\\areas\\area_0\\size", "65536");
                Run("target-setting", "Drive", "memory-layout\\areas\\area_0\\maximal-area-size", "65536");
                Run("compile", "CC6D601F-AB32-4991-AC54-1EE1B3E1C871", Data("clock.st"), App);
                Run("active-application", App);
                // The braces let the runner replace the application's path with its guid.
                Run("run-command", GenerateCode, "--applicationGuid={" + App + "}");
                // Not a GT8 in hardware V2 mode: the boot application of hardware V1.
                Assert.True(File.Exists(Path.Combine(folder, "Drive.bin")));
                // An application named by its path, not its guid: the command fails.
                Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("run-command", GenerateCode, "--applicationGuid=Drive"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>The compatibility helper reads the drive's comms option code (11.67): 11 is hardware V2.</summary>
        [Fact]
        public void TheCompatibilityHelperTellsHardwareV2FromTheCommsOptionCode()
        {
            string folder = Network(false);
            try
            {
                // Parameter 11.67 is added as a uint with the value 11, which the helper should
                // read as hardware V2.
                File.WriteAllText(Path.Combine(folder, "net.xml"), File.ReadAllText(Path.Combine(folder, "net.xml")).Replace("</Device>", "<Parameter Menu=\"11\" Number=\"67\" Value=\"11\" Type=\"uint\" /></Device>"));
                var helper = new FenveZa.ElreVia.Comms.DUPCompatibilityHelper();
                Assert.Equal(FenveZa.ElreVia.Comms.HardwareIdentifier.V2, helper.GetHardwareVersion(FenveZa.CommsServer.Protocol.EthernetProtocol(), FenveZa.CommsServer.CommsAddress.CreateIPAddress("127.0.0.3"), false, false));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>
        /// Three cases: a disabled drive passes the check with no exception; an enabled drive is
        /// refused; and with no drive at the address the download is cancelled because the drive
        /// cannot be reached.
        /// </summary>
        [Theory]
        [InlineData(false, "127.0.0.3", null, "Success: The drive is disabled.")]
        [InlineData(true, "127.0.0.3", typeof(CancelledByUserException), "Error: The drive is enabled. Disable the drive before continuing.")]
        [InlineData(false, "127.0.0.9", typeof(CancelledByUserException), "Error: Could not communicate with the device")]
        public void TheSafeTorqueOffRuleReadsTheDrivesEnableThroughItsAddress(bool bEnabled, string address, Type error, string message)
        {
            string folder = Network(bEnabled);
            try
            {
                Project(folder, address);
                Guid device = HostRunner.Program.Find("Drive").ObjectGuid;
                IFrame frame = SystemInstances.Engine.Frame;
                // Frame stays null only for the logout and download. finally restores it even when
                // the download throws, because the engine is shared across the collection.
                SystemInstances.Engine.Frame = null;
                Exception e;
                try
                {
                    // The application is logged out first so that download starts offline. The
                    // result is not checked.
                    HostRunner.Program.Run("logout", App);
                    // Record.Exception returns null when nothing is thrown, so the success case
                    // compares null with null.
                    e = Record.Exception(() => HostRunner.Program.Run("download", App));
                }
                finally
                {
                    SystemInstances.Engine.Frame = frame;
                }
                Assert.Equal(error, e?.GetType());
                // Only messages for this device are kept. They are formatted as "Severity: Text"
                // and joined, so one substring check covers them all.
                Assert.Contains(message, string.Join("\n", SystemInstances.MessageStorage.GetMessages(null).Where(m => m.ObjectGuid == device).Select(m => $"{m.Severity}: {m.Text}")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        [Fact]
        public void TheMinimumFirmwareRuleComparesTheDrivesFirmwareWithItsDescription()
        {
            string folder = Network(false);
            try
            {
                File.WriteAllText(Path.Combine(folder, "net.xml"), File.ReadAllText(Path.Combine(folder, "net.xml")).Replace("Capacity=", "Version=\"fw=V01020304\" Capacity="));
                // The drive's description asks for firmware 2.0 at least.
                string description = Path.Combine(folder, "drive.devdesc.xml");
                // A copy of the description, with the minimum added, is written to the temp
                // folder, so the shared data file stays unchanged.
                File.WriteAllText(description, File.ReadAllText(Data("drive.devdesc.xml")).Replace("</CTDeviceIdentification>", "<MinFirmware>2.0</MinFirmware></CTDeviceIdentification>"));
                Project(folder, "127.0.0.3", description: description);
                Guid device = HostRunner.Program.Find("Drive").ObjectGuid;
                IFrame frame = SystemInstances.Engine.Frame;
                SystemInstances.Engine.Frame = null;
                try
                {
                    HostRunner.Program.Run("logout", App);
                    Assert.IsType<CancelledByUserException>(Record.Exception(() => HostRunner.Program.Run("download", App)));
                }
                finally
                {
                    SystemInstances.Engine.Frame = frame;
                }
                Assert.Contains("Error: The firmware version (V01.02.03.04", string.Join("\n", SystemInstances.MessageStorage.GetMessages(null).Where(m => m.ObjectGuid == device).Select(m => $"{m.Severity}: {m.Text}")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        [Theory]
        [InlineData("127.0.0.3", "Storage 1048576")]
        [InlineData("127.0.0.9", "")]
        public void TheStorageOfAnApplicationsModuleComesFromTheModuleWhileItIsConnected(string address, string usage)
        {
            string folder = Network(false);
            try
            {
                // A module with its own description and id is used instead of a drive.
                Project(folder, address, "Module", "module.devdesc.xml", "1060 0320");
                // Connected, as while the module is logged in.
                ((OnlineDevice)SystemInstances.OnlineMgr.GetOnlineDevice(HostRunner.Program.Find("Module").ObjectGuid)).SharedConnect(this);
                var factory = ComponentManager.Singleton.CreateInstance<IMonitoringProviderFactory>(ObjectGuids.Mcs.ResourceMonitorFactory);
                var storage = factory.CreateStorageMonitoringProvider(HostRunner.Program.Find("Module").ObjectGuid);
                // Each usage is formatted as "MountPoint Capacity" and joined with ';'. An
                // unreachable module gives an empty string.
                Assert.Equal(usage, string.Join(";", storage.GetUsage().Select(u => u.MountPoint + " " + u.Capacity)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        [Fact]
        public void TheNgaOnlineServiceReadsTheVersionAndParametersOfTheDriveAtItsAddress()
        {
            string folder = Network(false);
            try
            {
                File.WriteAllText(Path.Combine(folder, "net.xml"), File.ReadAllText(Path.Combine(folder, "net.xml")).Replace("Capacity=", "Version=\"fw=V01020304;DDF=1060 0205\" Capacity="));
                var address = new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.3");
                var service = ComponentManager.Singleton.CreateInstance<FenveZa.ElreVia.Comms.INgaOnlineService>(ObjectGuids.Mcs.NgaOnlineService);
                Assert.True(service.Connect(address));
                // The firmware "V01020304" comes back as version 1.2.3.4.
                Assert.Equal(new Version(1, 2, 3, 4), service.ReadTargetVersion().Version);
                // Parameter 1.06 reads back the 1500 that Network wrote.
                Assert.Equal(1500, service.GetParameterValueManager().ReadValue(1, 6).ValueAndStatus.Value.INTData);
                Assert.False(service.DeleteFile("Application.app"));
                // No drive answers at another address.
                Assert.True(service.Connect(new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.9")));
                Assert.Null(service.ReadTargetVersion());
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        [Fact]
        public void TheCommsTimeoutsPageShowsAndSavesTheTimeoutsInSeconds()
        {
            var editor = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Options.IOptionEditor>(new Guid("{0A2E34FF-D63C-44A2-8DB4-9AFFCFC29F33}"));
            Assert.Equal(_3S.ElreVia.Core.Options.OptionRoot.Application, editor.OptionRoot);
            // Known values are set before the page is created so the page shows them.
            // DriveConnectionTimeout is then set to 0 behind the page's back, so Save can only
            // bring back 2500 from what the page holds.
            FenveZa.CommsServer.ExternalTimeoutValues.DriveConnectionTimeout = 2500;
            FenveZa.CommsServer.ExternalTimeoutValues.IdentifyTimeout = 7000;
            try
            {
                using (var form = new System.Windows.Forms.Form())
                {
                    System.Windows.Forms.Control page = editor.CreateControl();
                    form.Controls.Add(page);
                    form.Show();
                    string message = null;
                    System.Windows.Forms.Control failed = null;
                    FenveZa.CommsServer.ExternalTimeoutValues.DriveConnectionTimeout = 0;
                    Assert.True(editor.Save(page, ref message, ref failed));
                }
                Assert.Equal(2500, FenveZa.CommsServer.ExternalTimeoutValues.DriveConnectionTimeout);
                Assert.Equal(7000, FenveZa.CommsServer.ExternalTimeoutValues.IdentifyTimeout);
            }
            finally
            {
                // Defaults are restored in finally, because these timeout values are static and
                // shared with later tests.
                FenveZa.CommsServer.ExternalTimeoutValues.SetDefaultValues();
            }
        }

        [Theory]
        [InlineData("127.0.0.3", true)]
        [InlineData("127.0.0.9", false)]
        public void TheTripManagerResetsTheDriveThroughItsAddress(string address, bool bReached)
        {
            string folder = Network(false);
            try
            {
                // (Refresh reads the trip log in background workers, whose Windows Forms waits Mono does not
                // run off the UI thread reliably: the runner shows it, see README.)
                File.WriteAllText(Path.Combine(folder, "net.xml"), File.ReadAllText(Path.Combine(folder, "net.xml")).Replace("</Device>",
                    "<Parameter Menu=\"10\" Number=\"38\" Value=\"0\" /></Device>"));
                Project(folder, address);
                // The cast to TripManager gives access to ValueManager for reading back what the
                // reset wrote.
                var trips = (FenveZa.ElreVia.Comms.Trips.TripManager)ComponentManager.Singleton.CreateInstance<FenveZa.ElreVia.Comms.Trips.ITripManager>(new Guid("{37212E5F-535B-451D-9FC9-C9AF30913962}"));
                trips.Initialise(SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive").ObjectGuid));
                // ResetDrive returns false when no drive answers at the address, and true when one
                // does.
                Assert.Equal(bReached, trips.ResetDrive());
                if (bReached)
                    Assert.Equal(100, trips.ValueManager.ReadValue(10, 38).ValueAndStatus.Value.INTData);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        [Fact]
        public void ScriptsReadWriteDefaultAndResetTheDriveAndSendItAFile()
        {
            string folder = Network(false);
            try
            {
                Project(folder, "127.0.0.3");
                string script = Path.Combine(folder, "drive.py"), output = Path.Combine(folder, "out.txt"), file = Path.Combine(folder, "prog.uba");
                File.WriteAllText(file, "user program");
                // Expected results in order: read 1500; write 1750 succeeds; read 1750; 1.99 does
                // not exist; writing 'x' fails; defaulting succeeds and 1.06 reads 1500 again;
                // reset succeeds; sending the existing file succeeds; sending the missing file
                // fails.
                File.WriteAllText(script, string.Join("\n",
                    "import sys",
                    "from System import Guid",
                    "app = Guid(sys.argv[1])",
                    "r = [comms.read_par(app, 0, 1, 6), comms.write_par(app, 0, 1, 6, 1750), comms.read_par(app, 0, 1, 6), comms.par_exists(app, 0, 1, 99),",
                    "     comms.write_par(app, 0, 1, 6, 'x'), comms.default_device(app), comms.read_par(app, 0, 1, 6), comms.reset_device(app),",
                    "     file_manager.download_uba_file(app, sys.argv[2]), file_manager.download_uba_file(app, sys.argv[2] + '.missing')]",
                    "with open(sys.argv[3], 'w') as f: f.write(' '.join(str(x) for x in r))"));
                // The arguments are the application's guid (from the braces), the file to send,
                // and the output path, which become sys.argv[1] to sys.argv[3].
                Run("run-script", script, "{" + App + "}", file, output);
                Assert.Equal("1500 True 1750 False False True 1500 True True False", File.ReadAllText(output));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }
    }
}

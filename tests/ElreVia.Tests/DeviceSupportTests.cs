/*
 * Exercises the device-support plugins through the running host. Each test builds a fresh project
 * with HostRunner.Program.Run verbs and adds drives from a bundled device description. It then
 * queries components created by GUID through ComponentManager or the command manager. The
 * constructor points COMMS_NETWORK at a bundled network file and makes a temp folder for this
 * instance; Dispose clears the variable and deletes the folder, which undoes any test that
 * overrides either. Firmware tests perform update actions against addresses and wait on their
 * Complete event. The Host collection keeps these tests apart from others that share the host's
 * global state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.LibManObject;
using FenveZa.CommsServer;
using FenveZa.ElreVia.DriveStatus.Status;
using FenveZa.FirmwareSupport.Actions;
using FenveZa.FirmwareSupport.Utils;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>
    /// Parts 035 (device support glue), 036 (drive status pages) and 037 (firmware update), reached
    /// as the host reaches them: through the component manager, the command manager and the
    /// network stand-in.
    /// </summary>
    [Collection("Host")]
    public class DeviceSupportTests : IDisposable
    {
        /// <summary>
        /// Factory GUID is the first argument of every add-object verb. It is followed by the
        /// parent path ('-' for the project root), the object name, a number, the device id and the
        /// version.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";
        /// <summary>
        /// The GUID suffix gives each test instance its own folder, so runs never share files;
        /// Dispose removes it recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "DeviceSupport" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Data is resolved beside the test assembly, so the DeviceSupportData folder must be
        /// copied to the output directory.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(DeviceSupportTests).Assembly.Location), "DeviceSupportData", file);

        public DeviceSupportTests()
        {
            Directory.CreateDirectory(_folder);
            // The comms actions in these tests find their devices in the file this variable names,
            // so it must be set before any action performs.
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Data("network.xml"));
        }

        public void Dispose()
        {
            // Cleared before the folder is deleted, so no later test is left pointing into a
            // removed directory.
            Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The first element is the verb and the rest are its arguments; a verb that returns false
        /// fails the test at once.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>
        /// Each call makes a uniquely named project and adds Drive and Slice at its root. Only
        /// Drive is returned; Slice is fetched by path where a test needs it.
        /// </summary>
        private IDeviceObject NewDrive()
        {
            Run("new-project", "DeviceSupport" + Guid.NewGuid().ToString("N"));
            Run("import-device-description", "-", Data("drive.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0101", "1.0.0.0");
            Run("add-object", DeviceFactory, "-", "Slice", "68", "0200 0007", "2.0.0.0");
            return Device("Drive");
        }

        /// <summary>
        /// Resolves the path in the current project and opens the object read-only; the cast throws
        /// if the path names something other than a device.
        /// </summary>
        private static IDeviceObject Device(string path) =>
            (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        [Fact]
        public void DeviceCategoriesHangBelowTheirGroups()
        {
            // Instantiates every registered IDeviceCategory and keeps only those from the
            // device-support assembly, so categories from other plugins cannot break the Single
            // lookups below.
            var categories = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IDeviceCategory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IDeviceCategory>(g))
                .Where(c => c.GetType().Assembly.GetName().Name == "FenveZa.Elrevia.Plugins.DeviceSupport").ToList();
            // Single throws if two categories share a number, so every lookup also proves that
            // number is unique.
            Guid parentOf(int category) => categories.Single(c => c.Category == category).ParentDeviceCategory;

            IDeviceCategory plcOpen = categories.Single(c => c.Name == "PLCopen Devices");
            // The Range pairs numbers 45000 to 45004 with the names by position, so the order of
            // the names matters.
            Assert.Equal(new[] { "Drive Axes", "Encoder Axes", "Virtual Axes", "Remote Axes", "Remote Axis Controller" },
                Enumerable.Range(45000, 5).Select(n => categories.Single(c => c.Category == n).Name));
            // All five axis categories share one parent group, and 42004 through 42007 share
            // another.
            Assert.All(Enumerable.Range(45000, 5), n => Assert.Equal(new Guid("{7D50B4B6-6E54-4F9C-B148-B1AB25A288C7}"), parentOf(n)));
            Assert.All(Enumerable.Range(42004, 4), n => Assert.Equal(new Guid("{03FD2C98-4531-403D-A9EC-FA3A7745388D}"), parentOf(n)));
            Assert.Equal(new Guid("{8C798324-0957-4AFD-8DD6-8D2D0752322D}"), categories.Single(c => c.GetType().Name == "FieldbusRTMoEDeviceCategory").ParentDeviceCategory);
            Assert.Equal("Option Modules", categories.Single(c => c.Category == 42001).Name);
            // The icons come from the part's resources; a category's large icon is its small one.
            Assert.Same(plcOpen.SmallIcon.GetType(), plcOpen.LargeIcon.GetType());
            // Category 44000 is exempt from the icon check; every other category must supply a
            // small icon.
            Assert.All(categories.Where(c => c.Category != 44000), c => Assert.NotNull(c.SmallIcon));
        }

        [Fact]
        public void UpdateCatalogueHidesNothingWhenAddingOrOfferingTheSameDevice()
        {
            NewDrive();
            Run("add-object", DeviceFactory, "-", "Old", "4096", "1060 0001", "1.0.0.0");
            IDeviceObject drive = Device("Old");
            // The catalogue filter is created by GUID. Match returns a result and hides through
            // its out flag, and both must stay false here.
            var check = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory>(new Guid("{A2B749BA-501F-443F-B06F-670177C22ACA}"));
            // A newer version of the drive, from the installed descriptions.
            IDeviceDescription same = DeviceRepository.Instance.GetAllDevices().Single(d => d.DeviceIdentification.Id == "1060 0001" && d.DeviceIdentification.Version == "1.2.0.0");

            // First with no existing object, as when adding, then with the old drive's meta
            // object, as when offering an update.
            Assert.False(check.Match(null, same, null, out bool hiddenWhenAdding));
            Assert.False(hiddenWhenAdding);
            Assert.False(check.Match(drive.MetaObject, same, null, out bool hiddenWhenSame));
            Assert.False(hiddenWhenSame);
        }

        [Fact]
        public void MciUpgradeRemovesTheOldAdvancedLibrary()
        {
            NewDrive();
            Run("add-object", DeviceFactory, "-", "Host", "4096", "1060 0001", "1.2.0.0");
            // MCi is placed under Host, so its Library Manager is created at the path Host/MCi.
            Run("add-object", DeviceFactory, "Host", "MCi", "4096", "1060 0310", "1.0.0.0");
            Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "Host/MCi", "Library Manager");
            Guid libraries = HostRunner.Program.Find("Host/MCi/Library Manager").ObjectGuid;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, libraries);
            ((ILibManObject)meta.Object).AddLibrary("CTAdvanced, 1.0.2.0 (FenveZa)");
            ((ILibManObject)meta.Object).AddLibrary("Standard, 3.5.17.0 (System)");
            // The libraries are added to a modifiable copy, and they only reach the project once
            // SetObject stores it.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            // Re-reads the manager on every call, so it sees what each update command changed.
            string[] Libraries() => ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, libraries).Object).GetAllLibraries(false).Select(l => l.Name).ToArray();
            // Runs the update command on Host/MCi. It passes the project, a number, the new device
            // id, a version and the MCi object's GUID.
            void Update(string id) => Run("run-command", "361C88A2-559E-4893-9FC5-C2FC635DCBC4", HostRunner.Program.Project.ToString(), "4096", id, "1.0.0.0", HostRunner.Program.Find("Host/MCi").ObjectGuid.ToString());

            // Between two versions of 1.5 nothing is removed; from 1.5 to 1.6 the old library goes.
            Update("1060 0311");
            // After the first update both libraries are still present.
            Assert.Equal(2, Libraries().Length);
            Update("1060 0312");
            // The second update starts from the result of the first, and only the standard library
            // remains.
            Assert.Equal(new[] { "Standard, 3.5.17.0 (System)" }, Libraries());
        }

        [Fact]
        public void DrivePagesAreOfferedForTheDriveConnectorOnly()
        {
            IDeviceObject drive = NewDrive();
            IDeviceObject slice = Device("Slice");
            // Both connector-editor factories must give the same answers.
            foreach (string factory in new[] { "{58AC09D3-77AA-45A6-A446-C1741C7F9BCC}", "{6C6F539F-AB28-4FD8-AD70-66DF1BC4E748}" })
            {
                var pages = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid(factory));
                // The drive's connector with the drive interface scores 200.
                Assert.Equal(200, pages.GetMatch(drive, drive.Connectors.Cast<IConnector>().Single(c => c.Interface == "FenveZa.Drive")));
                // Every connector of Slice scores -1, so neither factory offers its pages there.
                Assert.All(slice.Connectors.Cast<IConnector>(), c => Assert.Equal(-1, pages.GetMatch(slice, c)));
            }
        }

        [Fact]
        public void StatusMonitorsComeFromTheDrivesStatusData()
        {
            var manager = new ParameterStatusManager();
            // Load returns true once it has built monitors from the document, looking up each
            // caption by CaptionId under English.
            Assert.True(manager.Load(XDocument.Parse(@"<StatusParameters>
  <Captions><English><String CaptionId=""1"" Text=""Drive healthy"" /><String CaptionId=""2"" Text=""Tripped"" /></English></Captions>
  <MonitoredParameters>
    <Monitor CaptionId=""1"" Menu=""10"" Parameter=""1"" StatusIndicator=""solid"" StatusColor=""green"" />
    <Monitor CaptionId=""2"" Menu=""10"" Parameter=""2"" StatusIndicator=""Blink"" StatusColor=""Red"" />
    <Monitor CaptionId=""9"" Menu=""10"" Parameter=""3"" StatusIndicator=""Solid"" StatusColor=""Red"" />
  </MonitoredParameters>
</StatusParameters>")));
            // The monitor whose caption is missing is skipped.
            Assert.Equal(new[] { "Drive healthy 10.1 Solid Green", "Tripped 10.2 Blink Red" },
                manager.Monitors.Select(m => $"{m.Caption} {m.Parameter.Menu}.{m.Parameter.Parameter} {m.StatusIndicator} {m.StatusColor}"));

            // A drive without status data shows one red light that says so.
            var none = new ParameterStatusManager();
            // Loading by the device id finds no status data and returns false, yet it still leaves
            // a single placeholder monitor.
            Assert.False(none.Load("1060 0101"));
            Assert.Equal("No status information is available for this drive", none.Monitors.Single().Caption);
        }

        [Fact]
        public void UpdateFirmwareIsOfferedForADriveThatSupportsIt()
        {
            NewDrive();
            // The command is fetched by GUID, and its visibility follows the current selection.
            ICommand command = ((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(new Guid("{7085D18D-0F21-4517-94D9-FA65F337D8E1}"));
            Run("select", "Drive");
            // With the drive selected, the command is visible for the true argument and hidden for
            // false.
            Assert.True(command.IsVisible(true));
            Assert.False(command.IsVisible(false));
            Run("select", "Slice");
            // The slice does not support firmware update, so the command is hidden even for true.
            Assert.False(command.IsVisible(true));
        }

        [Fact]
        public void FirmwareUpdateWritesTheFileResetsAndReadsTheVersion()
        {
            IDeviceObject drive = NewDrive();
            var firmware = new XmlDocument();
            // Takes the only Firmware element of the device description and loads it into an
            // XmlDocument, because GetDetailedFirmwareNode takes an XmlNode.
            firmware.LoadXml(XElement.Load(Data("drive.devdesc.xml")).Descendants("Firmware").Single().ToString());
            var update = XmlHelper.GetDetailedFirmwareNode(firmware.DocumentElement, drive).UpdateAction;
            Assert.Equal(new[] { "Check Current Firmware Version", "Transfer", "Reset", "Wait", "Check Current Firmware Version" }, update.SubActions.Select(a => a.Name));

            update.SourceFilePath = Path.Combine(_folder, "image.bin");
            // Before the file exists, GetErrors reports exactly one error, which names the path.
            Assert.Equal(update.SourceFilePath + " does not exist", update.GetErrors().Single());
            // 10000 bytes cycling through 0 to 255; the size is checked again after the transfer.
            File.WriteAllBytes(update.SourceFilePath, Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray());

            CommsAddress address = CommsAddress.CreateIPAddress("127.0.0.3");
            // Perform returns once the update has started; the test then waits up to 30 seconds
            // for the Complete event.
            var done = new ManualResetEventSlim();
            update.Complete += (s, e) => done.Set();
            Assert.True(update.Perform(Protocol.EthernetProtocol(), address));
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(ActionState.Success, update.State);
            // The transferred file ends up at /fw/image.bin on the device, and all 10000 bytes
            // must arrive.
            Assert.Equal(10000, StandInDeviceFiles.Read(address, "/fw/image.bin").Length);
            // The final check reports the version it read back after the reset.
            Assert.Equal("V1.2.3.4", update.SubActions.Last().StatusText);

            // A drive that does not answer fails the first step, and the update stops there.
            update = XmlHelper.GetDetailedFirmwareNode(firmware.DocumentElement, drive).UpdateAction;
            // A fresh action is built because the first one has finished; the same image file is
            // reused.
            update.SourceFilePath = Path.Combine(_folder, "image.bin");
            // The event is reset before subscribing, so the earlier Set cannot satisfy this wait.
            done.Reset();
            update.Complete += (s, e) => done.Set();
            // The result of Perform is not checked here; only the states after Complete are.
            update.Perform(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.9"));
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            // (The first step may fail: continueOnFail.)
            Assert.Equal("Failed Failed Failed Unknown Unknown Unknown", string.Join(" ", new[] { update }.Concat(update.SubActions).Select(a => a.State)));

            var unknown = new XmlDocument();
            unknown.LoadXml(@"<action name=""updatefirmware""><action name=""erase"" /></action>");
            // An action name the builder does not know makes BuildAction throw rather than skip
            // it.
            Assert.Throws<InvalidOperationException>(() => BaseAction.BuildAction<BaseAction>(unknown.DocumentElement));
        }

        [Fact]
        public void AFirmwareVersionOfAnotherLengthFailsTheCheck()
        {
            string network = Path.Combine(_folder, "network.xml");
            // Writes a network file whose only drive reports a three-part firmware version and
            // points COMMS_NETWORK at it; Dispose restores the variable afterwards.
            File.WriteAllText(network, @"<Network><Device Address=""127.0.0.5"" Name=""Drive"" Kind=""Drive"" Firmware=""1.2.3"" /></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            var check = new XmlDocument();
            check.LoadXml(@"<action name=""checkfirmwareversion"" />");
            // The check is built on its own, with no enclosing update action.
            BaseAction action = BaseAction.BuildAction<BaseAction>(check.DocumentElement);
            // Perform returns false. The action then ends with Status Complete and State Failed:
            // one records that it finished, the other how.
            Assert.False(action.Perform(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.5")));
            Assert.Equal(ActionState.Failed, action.State);
            Assert.Equal(ActionStatus.Complete, action.Status);
        }
    }
}

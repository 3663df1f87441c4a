/*
 * Tests of the host's view customizations, edit guards and library handling on a drive with a
 * fitted module, run in the test process through HostRunner. Most tests begin with DriveWithMci,
 * which makes a uniquely named project, imports a device description from the test data folder,
 * and adds the drive with the module below it. Views are opened through HostVerbs and examined
 * through their controls or their fields read by name. Dispose closes every view of the host frame
 * after each test, since the collection shares one host. The download test instead runs its verbs
 * in a program of its own and reads that program's output.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.LibManObject;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.MachineControlStudio.Common.Helpers;
using HostRunner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>
    /// The host views that 027's view modifiers customize (the devices navigator, the library manager's
    /// editor, the device editor's Modbus TCP slave page), and 035's guards, navigator extension, library
    /// monitors and update filter, run as the host runs them.
    /// </summary>
    [Collection("Host")]
    public class HostViewsTests : IDisposable
    {
        /// <summary>
        /// Factory id passed to add-object for every device these tests create.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";
        /// <summary>
        /// View id given to HostVerbs.OpenView to open the navigator.
        /// </summary>
        private static readonly Guid Navigator = new Guid("{2C6F1A84-7D3B-4E59-A0C2-91B8E5D47F36}");
        /// <summary>
        /// Path of the Libraries object that some tests create under the module's application.
        /// </summary>
        private const string Libraries = "Drive/MCi/Plc Logic/Application/Libraries";

        /// <summary>
        /// Test data is read from the HostViewsData folder next to the test assembly.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(HostViewsTests).Assembly.Location), "HostViewsData", file);

        /// <summary>
        /// Asserts that each verb succeeds; the move test calls Program.Run directly instead, so
        /// that the expected exception reaches its assert.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static Frame Frame => (Frame)SystemInstances.Engine.Frame;

        /// <summary>A drive (no PLCopen of its own) with an MCi whose axis pool is an explicit connector.</summary>
        private static void DriveWithMci()
        {
            // A new Guid in the name keeps each test's project apart from those made before it.
            Run("new-project", "HostViews" + Guid.NewGuid().ToString("N"));
            Run("import-device-description", "-", Data("mci.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0040", "1.0.0.0");
            // The module is added below Drive, the parent path given as the second argument.
            Run("add-object", DeviceFactory, "Drive", "MCi", "4096", "1060 0310", "1.0.0.0");
        }

        /// <summary>The views opened close, as at the host's exit.</summary>
        public void Dispose()
        {
            // Does nothing when the engine holds no frame of type Frame.
            if (SystemInstances.Engine.Frame is Frame frame)
                foreach (IView view in frame.GetViews())
                    frame.CloseView(view);
        }

        /// <summary>
        /// Reads the library manager at the path and returns its libraries' names for comparison.
        /// </summary>
        private static string[] LibrariesOf(string path) =>
            ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(path).ObjectGuid).Object).GetAllLibraries(false).Select(l => l.Name).ToArray();

        [Fact]
        public void NavigatorModifierAddsItsSearchBoxAndToolBar()
        {
            DriveWithMci();
            IView navigator = HostVerbs.OpenView(Navigator, out Form _);

            // The search box and the toolbar are direct children of the navigator's control;
            // Single fails if either is missing or added twice.
            Assert.Equal("Search Devices", navigator.Control.Controls.OfType<SearchBox>().Single().DefaultText);
            Assert.Equal(8, navigator.Control.Controls.OfType<ToolStrip>().Single().Items.Count);
        }

        [Fact]
        public void NavigatorExtensionsKeepTheModulesApplicationAndAxisPool()
        {
            DriveWithMci();
            var navigator = (_3S.ElreVia.NavigatorControl.NavigatorControl)HostVerbs.OpenView(Navigator, out Form _);

            // Lines shows the tree indented two spaces per level: the module below the drive, and
            // its axis pool and logic below the module.
            Assert.Equal(new[] { "Drive", "  MCi", "    AxisPool", "    Plc Logic", "      Application", "        TaskConfiguration" }, navigator.Lines);
        }

        [Fact]
        public void EditGuardsDisableCopyAndCutOfAnMciWithPLCopenOnly()
        {
            DriveWithMci();
            HostVerbs.OpenView(Navigator, out Form _);
            // Reads the command's Enabled state from the host's command manager, so each select
            // changes what it returns.
            bool Enabled(string command) => ((_3S.ElreVia.Host.CommandManager)SystemInstances.Engine.CommandManager).GetCommand(new Guid(command)).Enabled;

            Run("select", "Drive/MCi");
            // Both commands are off with the module selected; with the drive selected, the first
            // is on again.
            Assert.False(Enabled("E76B8E0B-9247-41e7-93D5-80FE36AF9449"));
            Assert.False(Enabled("586FB001-60CA-4dd1-A2F9-F9319EE13C95"));
            Run("select", "Drive");
            Assert.True(Enabled("E76B8E0B-9247-41e7-93D5-80FE36AF9449"));
        }

        [Fact]
        public void MovingAnMciWithPLCopenIsCancelled()
        {
            DriveWithMci();
            Run("add-object", DeviceFactory, "-", "Drive2", "4096", "1060 0001", "1.2.0.0");

            Assert.Throws<NotSupportedException>(() => Program.Run("move", "Drive/MCi", "Drive2"));
            // After the refused move, the module's parent is still Drive.
            Assert.Equal("Drive", SystemInstances.ObjectMgr.GetMetaObjectStub(Program.Project, Program.Find("Drive/MCi").ParentObjectGuid).Name);
        }

        [Fact]
        public void ModbusPageModifierTakesUnitIdsUpTo255()
        {
            Run("new-project", "HostViews" + Guid.NewGuid().ToString("N"));
            Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(HostViewsTests).Assembly.Location), "ModbusData", "slave.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Slave", "89", "1060 0002", "1.8.0.0");
            HostVerbs.OpenDeviceEditor("Slave", out ConnectorEditorFrame _, out Form form);
            // The page is the parent of the text box, which is found by control name anywhere in
            // the form.
            var page = form.Controls.Find("_tbSlaveAddress", true).Single().Parent;
            TextBox unit = page.GetField<TextBox>("_tbSlaveAddress");
            ErrorProvider errors = page.GetField<ErrorProvider>("errorProvider");

            Assert.Equal("Unit-ID [0..255] (Blank = 0):", page.GetField<Label>("label1").Text);
            // The value 0 gives no error; 300 is above 255 and sets an error text.
            unit.Text = "0";
            Assert.Equal(string.Empty, errors.GetError(unit));
            unit.Text = "300";
            Assert.NotEqual(string.Empty, errors.GetError(unit));
        }

        [Fact]
        public void LibraryManagerModifierHandlesTheLibraryTreesSelection()
        {
            DriveWithMci();
            Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "Drive", "Library Manager");
            IEditorView editor = HostVerbs.OpenEditor("Library Manager", out IEditorViewFactory _);
            // The first pane of the contents control is taken as the library tree.
            Control tree = editor.GetField<UserControl>("_contentsControl").GetProperty<Control[]>("Panes")[0];

            // The modifier is found among the SelectionChanged handlers by the type name of the
            // handler's target.
            Assert.Contains(tree.GetField<EventHandler>("SelectionChanged").GetInvocationList(), h => h.Target?.GetType().Name == "LibManControlModifier");
        }

        [Fact]
        public void ModuleUpdateUnloadsTheModulesRequiredLibraries()
        {
            DriveWithMci();
            Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "Drive/MCi/Plc Logic/Application", "Libraries");
            foreach (string library in new[] { "CTAdvanced, 1.0.2.0 (FenveZa)", "#Host Drive Parameters", "Standard, 3.5.17.0 (System)" })
                Run("add-library", Libraries, library);

            // The command gets the project handle and the module's guid among its arguments; of
            // the three libraries added, only Standard remains afterwards.
            Run("run-command", "361C88A2-559E-4893-9FC5-C2FC635DCBC4", Program.Project.ToString(), "4096", "1060 0310", "1.0.0.0", Program.Find("Drive/MCi").ObjectGuid.ToString());
            Assert.Equal(new[] { "Standard, 3.5.17.0 (System)" }, LibrariesOf(Libraries));
        }

        [Fact]
        public void HostDriveParametersResolveFromTheHostDrivesTargetSettingsWhenInstalled()
        {
            DriveWithMci();
            // The target setting names a library for the placeholder, but while that library is
            // not installed the placeholder stays unresolved.
            Run("target-setting", "Drive", @"library-management\placeholder-libraries\Host Drive Parameters", "HostDriveParameters, 2.2.0.0 (FenveZa)");
            Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "Drive/MCi/Plc Logic/Application", "Libraries");
            Run("add-library", Libraries, "#Host Drive Parameters");
            IPlaceholderLibManItem Placeholder() => (IPlaceholderLibManItem)((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(Libraries).ObjectGuid).Object).GetAllLibraries(false).Single();
            Assert.Null(Placeholder().EffectiveResolution);

            Run("install-library", "HostDriveParameters, 2.2.0.0 (FenveZa)");
            // The Libraries object is removed and made again, so the placeholder is resolved anew
            // now that the library is installed.
            SystemInstances.ObjectMgr.RemoveObject(Program.Project, Program.Find(Libraries).ObjectGuid);
            Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "Drive/MCi/Plc Logic/Application", "Libraries");
            Run("add-library", Libraries, "#Host Drive Parameters");
            Assert.Equal(new Version(2, 2, 0, 0), Placeholder().EffectiveResolution.Version);
        }

        [Fact]
        public void ADownloadShownInTheStatusBarStartsTheProgressMonitor()
        {
            // In a program of its own: the operation manager hooks the status bar at the first command it sees.
            string output = HostFixture.RunProgram("new-project P + add-object " + DeviceFactory + " - PLC 4096 \"1000 0001\" + add-object ECADC42E-716E-4FF3-A93C-0CD143F9743F PLC App"
                + " + add-object 9648A4D4-B4EA-4911-BF8B-CB330FFEE21B PLC/App Alarms + active-application PLC/App + run-command 095EB048-7E69-4A49-8C7C-3B3EFB494BC5"
                + " + call 185C265B-1C12-4FEB-AEC2-A3FB54FC3B83 get_ActiveMonitoredStdCmd + call - ToString + download PLC/App"
                + " + call 185C265B-1C12-4FEB-AEC2-A3FB54FC3B83 get_ActiveMonitoredStdCmd + call - ToString", out int exitCode);

            Assert.Equal(0, exitCode);
            // Before the download, the active command prints as the empty guid; after it, as one
            // specific id.
            Assert.Contains("00000000-0000-0000-0000-000000000000\n", output);
            Assert.Contains("4bd2a035-8642-45be-b4db-ada2607bbc04\n", output);
        }

        [Fact]
        public void UpdateCatalogueHidesDrivesWithoutASlotForTheFittedMci()
        {
            DriveWithMci();
            var check = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory>(new Guid("{A2B749BA-501F-443F-B06F-670177C22ACA}"));
            // Single fails unless the repository holds exactly one description with this id and
            // version.
            IDeviceDescription Drive(string version) => DeviceRepository.Instance.GetAllDevices().Single(d => d.DeviceIdentification.Id == "1060 0001" && d.DeviceIdentification.Version == version);
            IMetaObjectStub drive = SystemInstances.ObjectMgr.GetMetaObjectStub(Program.Project, Program.Find("Drive").ObjectGuid);

            Assert.False(check.Match(drive, Drive("1.2.0.0"), null, out bool _));
            Assert.True(check.Match(drive, Drive("1.0.0.0"), null, out bool hidden));
            Assert.True(hidden);
        }
    }
}

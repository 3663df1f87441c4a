/*
 * Drives the host in-process through its command verbs to check what happens around an MCi module.
 * It covers where the update catalogue lets an axis controller go, and what an MCi update does to
 * its application's compiled state, its gateway's device cache and an open communication page. It
 * also covers what plugging into a slot does to online devices and the compiler version, how the
 * "Host Drive Parameters" placeholder follows a device update or an added library, and how
 * deleting an MCi gets past the drag guard. Each test builds its own fresh project with Run.
 * Host-wide state (frame, compiler version, gateways, one target setting) is put back in Dispose
 * or in finally blocks, since every test of the "Host" collection shares one host.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.MachineControlStudio.Common.Helpers;
using HostRunner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>
    /// 035 on an MCi as the host drives it: the update catalogue's axis-controller branch, the housekeeping of
    /// MciUpdateHelper on update (an open communication page reloaded) and plug, and ParentPlaceholderResolver on a device update and a library change.
    /// </summary>
    [Collection("Host")]
    public class MciDeviceSupportTests : IDisposable
    {
        /// <summary>
        /// The factory every device here is added with: add-object takes it, then the parent path
        /// ("-" for the root), the name, the device type, the id and the version.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";
        /// <summary>
        /// The application below the MCi's Plc Logic. It only exists once DriveWithMci has added
        /// the MCi, so Program.Find(App) must come after that.
        /// </summary>
        private const string App = "Drive/MCi/Plc Logic/Application";
        /// <summary>
        /// A unique folder per test instance, since xUnit builds a new instance for each test.
        /// Install writes its generated descriptions here, and Dispose deletes the folder
        /// recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "MciDeviceSupport" + Guid.NewGuid().ToString("N"));

        // The commands run in the main window (which they create); the other tests start without one.
        private readonly _3S.ElreVia.Core.Views.IFrame _frame = SystemInstances.Engine.Frame;

        /// <summary>
        /// Pairs with the recursive Directory.Delete in Dispose; Install would fail to write its
        /// files without the folder.
        /// </summary>
        public MciDeviceSupportTests() => Directory.CreateDirectory(_folder);

        /// <summary>The project's compiler version is the host's (shared by the tests) again; the views opened close.</summary>
        public void Dispose()
        {
            // Only the host's own Frame type has views to close. Tests that never created a main
            // window leave a frame that is not a Frame, and the loop is skipped.
            if (SystemInstances.Engine.Frame is Frame frame)
                foreach (_3S.ElreVia.Core.Views.IView view in frame.GetViews())
                    frame.CloseView(view);
            // Puts back the frame captured when the instance was built, which undoes tests that
            // set Engine.Frame or that ran commands which created a window.
            SystemInstances.Engine.Frame = _frame;
            // The plug test moves the compiler to 3.5.9 and then to 3.5.17. Setting 3.5.17 here
            // leaves the shared host where the next test expects it. A failure is discarded
            // through the out exception.
            SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 17, 0), out Exception _);
            // Recursive, so the description files written by Install go with the folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The first element is the verb and the rest are its arguments. A verb that returns false
        /// fails the test here, while a verb that throws lets the exception through to the test.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>
        /// Test data is resolved next to the test assembly, in the named subfolder.
        /// </summary>
        private static string Data(string folder, string file) => Path.Combine(Path.GetDirectoryName(typeof(MciDeviceSupportTests).Assembly.Location), folder, file);

        /// <summary>
        /// Builds a new, uniquely named project with a Drive at the root and an MCi below it. The
        /// MCi's description has to be imported before the add-object that uses its id.
        /// </summary>
        private static void DriveWithMci()
        {
            Run("new-project", "MciDeviceSupport" + Guid.NewGuid().ToString("N"));
            Run("import-device-description", "-", Data("HostViewsData", "mci.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0040", "1.0.0.0");
            Run("add-object", DeviceFactory, "Drive", "MCi", "4096", "1060 0310", "1.0.0.0");
        }

        /// <summary>
        /// Runs the update command with the project handle, device type 4096, the new id and
        /// version, and the guid of the MCi. The MCi is looked up at call time, so Drive/MCi must
        /// exist. Passing the current id "1060 0310" re-applies the same description, which the
        /// redirection test relies on.
        /// </summary>
        private static void UpdateMci(string id) =>
            Run("run-command", "361C88A2-559E-4893-9FC5-C2FC635DCBC4", Program.Project.ToString(), "4096", id, "1.0.0.0", Program.Find("Drive/MCi").ObjectGuid.ToString());

        /// <summary>
        /// Writes and imports a minimal description of a child of an axis pool connector. The type
        /// serves as the file name, the device type and the id suffix: Install(45004, ...) gives
        /// "45004.xml" with id "1060 45004", which the catalogue test then looks up.
        /// </summary>
        private void Install(int type, string name)
        {
            string file = Path.Combine(_folder, type + ".xml");
            // Only the 45004 description gets the ControllerId and MaxControllerId parameters, so
            // only that one is a controller. For 45000 the conditional adds an empty string and
            // the connector stays bare.
            File.WriteAllText(file, $"<DeviceDescription><Device><DeviceIdentification Type=\"{type}\" Id=\"1060 {type}\" Version=\"1.0.0.0\" /><DeviceInfo Name=\"{name}\" Vendor=\"FenveZa\" />"
                + "<Connector ModuleType=\"45000\" Interface=\"FenveZa.PLCopen.AxisPool\" Role=\"Child\" ConnectorId=\"0\">"
                // A controller's description gives its id and the highest id it may take.
                + (type == 45004 ? "<Parameter Id=\"450040000\" Type=\"std:STRING\" Name=\"ControllerId\"><Default>0</Default></Parameter>"
                    + "<Parameter Id=\"450040004\" Type=\"std:STRING\" Name=\"MaxControllerId\"><Default>4</Default></Parameter>" : "")
                + "</Connector></Device></DeviceDescription>");
            // "-" is passed as the verb's first argument here, just as for the description files
            // shipped with the tests.
            Run("import-device-description", "-", file);
        }

        /// <summary>
        /// Walks the axis pool through three states: with no axis the controller is hidden, with a
        /// local axis it is offered, and once a controller is present it is hidden again. Directly
        /// under the MCi it is always hidden.
        /// </summary>
        [Fact]
        public void UpdateCatalogueOffersAnAxisControllerOnlyForAnAxisPoolWithALocalAxisAndNoController()
        {
            DriveWithMci();
            Install(45000, "Drive Axis");
            Install(45004, "Remote Axis Controller");
            // The catalogue check is created by component guid. Its Match reports through the out
            // flag whether the description would be hidden under a given parent.
            var check = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory>(new Guid("{A2B749BA-501F-443F-B06F-670177C22ACA}"));
            // Single throws unless exactly one description in the repository has this id, so
            // Install must have imported it once.
            IDeviceDescription controller = DeviceRepository.Instance.GetAllDevices().Single(d => d.DeviceIdentification.Id == "1060 45004");
            bool Hidden(string path)
            {
                // The parent goes in as its meta-object stub. The third argument is null and only
                // the out flag is used.
                check.Match(SystemInstances.ObjectMgr.GetMetaObjectStub(Program.Project, Program.Find(path).ObjectGuid), controller, null, out bool hidden);
                return hidden;
            }

            // Right after DriveWithMci the pool has no axis, so the controller is hidden.
            Assert.True(Hidden("Drive/MCi/AxisPool"));
            Run("add-object", DeviceFactory, "Drive/MCi/AxisPool", "Axis", "45000", "1060 45000", "1.0.0.0");
            Assert.False(Hidden("Drive/MCi/AxisPool"));
            // Directly under the MCi the controller stays hidden even while the pool would offer
            // it.
            Assert.True(Hidden("Drive/MCi"));
            Run("add-object", DeviceFactory, "Drive/MCi/AxisPool", "Controller", "45004", "1060 45004", "1.0.0.0");
            // One controller in the pool hides the offer again.
            Assert.True(Hidden("Drive/MCi/AxisPool"));
        }

        /// <summary>
        /// Compiles the application first so that IsUpToDate is true. The later false can then only
        /// come from the update to "1060 0312", as can the empty gateway cache.
        /// </summary>
        [Fact]
        public void MciUpgradeCleansItsApplicationAndClearsItsGatewaysDeviceCache()
        {
            DriveWithMci();
            var online = (OnlineManager)SystemInstances.OnlineMgr;
            // Gateways belong to the host, so the one added here is removed in finally even when
            // an assert fails.
            IGateway gateway = online.AddGateway("MciGateway", new Guid("1C34ABB7-1B87-4798-A8E4-CE7E92C3374D"), online.CreateGatewayParams());
            try
            {
                // The cache starts with one device, so Assert.Empty afterwards shows that the
                // update cleared it.
                gateway.AddDeviceToCache(new TargetDescription(null, null, 4096, 274727429, 1, "Drive A", "Drive"));
                ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find("Drive/MCi").ObjectGuid).Object).CommunicationSettings.Gateway = gateway.GatewayGuid;
                Guid application = Program.Find(App).ObjectGuid;
                // Without this code generation IsUpToDate would already be false before the
                // update, and the later assert would prove nothing.
                SystemInstances.LanguageModelMgr.GenerateCode(application, false, false);
                Assert.True(SystemInstances.LanguageModelMgr.IsUpToDate(application, out bool _));

                UpdateMci("1060 0312");
                Assert.False(SystemInstances.LanguageModelMgr.IsUpToDate(application, out bool _));
                Assert.Empty(gateway.GetCachedDevices());
            }
            finally
            {
                online.RemoveGateway(gateway.GatewayGuid);
            }
        }

        [Fact]
        public void MciUpgradeReloadsTheOpenCommunicationPageWithoutTheClearedDevices()
        {
            DriveWithMci();
            Run("import-device-description", "-", Data("DevicesEditorsData", "drive.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Drive205", "4096", "1060 0205", "1.0.0.0");
            var online = (OnlineManager)SystemInstances.OnlineMgr;
            // Every other gateway is removed so that the network tree holds only this one, which
            // makes the node counts exact.
            foreach (IGateway old in online.GetGateways())
                online.RemoveGateway(old.GatewayGuid);
            IGateway gateway = online.AddGateway("MciGateway", new Guid("1C34ABB7-1B87-4798-A8E4-CE7E92C3374D"), online.CreateGatewayParams());
            gateway.AddDeviceToCache(new TargetDescription(new FenveZa.ElreVia.Comms.Gateway.DeviceAddress("127.0.0.3"), new FenveZa.ElreVia.Comms.Gateway.DeviceAddress(), 4096, 0x10600205, 1, "Drive A", "Drive"));
            ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find("Drive/MCi").ObjectGuid).Object).CommunicationSettings.Gateway = gateway.GatewayGuid;
            // Opening the editor creates a main window. The form it returns is closed in finally,
            // and the frame is set back to null there.
            HostVerbs.OpenDeviceEditor("Drive205", out ConnectorEditorFrame _, out System.Windows.Forms.Form form);
            // Searches the communication editor's controls recursively by name; Single needs
            // exactly one tree view of that name.
            var tree = ((System.Windows.Forms.Control)HostVerbs.CommunicationEditor).Controls.Find("_networkPathTreeTableView", true).OfType<_3S.ElreVia.Controls.Controls.TreeTableView>().Single();
            try
            {
                // The gateway, the drive it found and the drive's two slots; after the upgrade the gateway alone.
                Assert.Equal(4, tree.GetNodeCount(true));
                // The tree is not rebuilt by the test, so the drop from 4 nodes to 1 shows that
                // the open page reloaded after the cache was cleared.
                UpdateMci("1060 0312");
                Assert.Equal(1, tree.GetNodeCount(true));
            }
            finally
            {
                online.RemoveGateway(gateway.GatewayGuid);
                // The active view is cleared before the form closes, and the frame is set to null
                // after that. Dispose then restores the captured frame.
                SystemInstances.Engine.Frame.ActiveView = null;
                form.Close();
                SystemInstances.Engine.Frame = null;
            }
        }

        [Fact]
        public void PluggingAnMciDropsTheSlotsStaleConnectionAndMovesAVersion16ModuleToTheLatestCompiler()
        {
            // The descriptions are imported before new-project, so the new project's Drive already
            // knows its slot modules.
            foreach (string file in new[] { "drive", "mci210" })
                Run("import-device-description", "-", Data("ProjectWizardsData", file + ".devdesc.xml"));
            Run("import-device-description", "-", Data("HostViewsData", "mci.devdesc.xml"));
            Run("new-project", "MciDeviceSupport" + Guid.NewGuid().ToString("N"));
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0010", "1.0.0.0");
            // Starts at 3.5.9 so that each plug can be seen either keeping the version or moving
            // it.
            Run("set-compiler-version", "3.5.9.0");
            var devices = (DeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>();
            // Captures the slot's online device before plugging and asserts a different instance
            // afterwards. This shows that the slot's old connection was dropped rather than
            // reused.
            void Plug(string slot, string id, string name)
            {
                Guid guid = Program.Find("Drive/" + slot).ObjectGuid;
                IOnlineDevice stale = SystemInstances.OnlineMgr.GetOnlineDevice(guid);
                devices.PlugIntoSlot(Program.Project, guid, new DeviceIdentification(4096, id, "1.0.0.0"), name);
                Assert.NotSame(stale, SystemInstances.OnlineMgr.GetOnlineDevice(guid));
            }

            // The MCi15 module leaves the compiler at 3.5.9.
            Plug("Empty_2", "1060 0310", "MCi15");
            Assert.Equal(new Version(3, 5, 9, 0), SystemInstances.CompilerVersionMgr.CompilerVersion);
            // The MCi16 module moves the project to 3.5.17, the version Dispose restores anyway.
            Plug("Empty_1", "1060 0313", "MCi16");
            Assert.Equal(new Version(3, 5, 17, 0), SystemInstances.CompilerVersionMgr.CompilerVersion);
        }

        [Fact]
        public void ModuleUpdateRedirectsHostDriveParametersOnceTheHostDrivesLibraryIsInstalled()
        {
            DriveWithMci();
            // Creates the Libraries object under the application, which the Redirection helper
            // reads.
            Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", App, "Libraries");
            // The drive type's setting names the library for the placeholder. The setting is
            // written on the host and is not cleared in this test.
            Run("target-setting", "Drive", @"library-management\placeholder-libraries\Host Drive Parameters", "MciHostDriveParameters, 1.4.0.0 (FenveZa)");
            // Reads the private _redirections dictionary by field name, and gives null when the
            // placeholder has no entry.
            string Redirection() => ((LibManObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(App + "/Libraries").ObjectGuid).Object)
                .GetField<System.Collections.Generic.Dictionary<string, string>>("_redirections").TryGetValue("Host Drive Parameters", out string to) ? to : null;

            // While the named library is not installed, the update adds no redirection.
            UpdateMci("1060 0310");
            Assert.Null(Redirection());
            Run("install-library", "MciHostDriveParameters, 1.4.0.0 (FenveZa)");
            // The same update after install-library now redirects the placeholder to the library
            // named by the target setting.
            UpdateMci("1060 0310");
            Assert.Equal("MciHostDriveParameters, 1.4.0.0 (FenveZa)", Redirection());
        }

        [Fact]
        public void AddingALibraryThatDependsOnHostDriveParametersRedirectsThePlaceholder()
        {
            DriveWithMci();
            Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", App, "Libraries");
            Run("target-setting", "Drive", @"library-management\placeholder-libraries\Host Drive Parameters", "MciDependencyDriveParameters, 1.7.0.0 (FenveZa)");
            // The library the setting names is installed first, then a library that depends on the
            // placeholder.
            Run("install-library", "MciDependencyDriveParameters, 1.7.0.0 (FenveZa)");
            Run("install-library", "MciDependentMotion, 1.0.0.0 (FenveZa)", "#Host Drive Parameters");
            string Redirection() => ((LibManObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(App + "/Libraries").ObjectGuid).Object)
                .GetField<System.Collections.Generic.Dictionary<string, string>>("_redirections").TryGetValue("Host Drive Parameters", out string to) ? to : null;

            try
            {
                // A library with no tie to the placeholder leaves no redirection.
                Run("add-library", App + "/Libraries", "CTAdvanced, 1.0.2.0 (FenveZa)");
                Assert.Null(Redirection());
                // Adding the dependent library redirects the placeholder to the library named by
                // the drive type's setting.
                Run("add-library", App + "/Libraries", "MciDependentMotion, 1.0.0.0 (FenveZa)");
                Assert.Equal("MciDependencyDriveParameters, 1.7.0.0 (FenveZa)", Redirection());
            }
            finally
            {
                // The drive type's setting is the host's, shared by the tests: it names no library again.
                Run("target-setting", "Drive", @"library-management\placeholder-libraries\Host Drive Parameters", "");
            }
        }

        [Fact]
        public void DeletingAnMciWithPLCopenRemovesItAndKeepsTheDragGuard()
        {
            DriveWithMci();
            // A second drive and MCi give the move at the end a source that still exists after
            // Drive/MCi is gone.
            Run("add-object", DeviceFactory, "-", "Drive2", "4096", "1060 0040", "1.0.0.0");
            Run("add-object", DeviceFactory, "Drive2", "MCi2", "4096", "1060 0310", "1.0.0.0");
            // Opens a view by guid and then selects the MCi; the command run next acts on that
            // selection.
            HostVerbs.OpenView(new Guid("{2C6F1A84-7D3B-4E59-A0C2-91B8E5D47F36}"), out System.Windows.Forms.Form _);
            Run("select", "Drive/MCi");

            // Runs the command by guid with no arguments. It removes the selected MCi.
            Run("run-command", "C5AAECF0-F55A-4864-871E-4584D1CCC9AF");
            // Find throws ArgumentException for a path that no longer resolves.
            Assert.Throws<ArgumentException>(() => Program.Find("Drive/MCi"));
            // The move is called directly rather than through Run so that its
            // NotSupportedException reaches Assert.Throws; the drag guard still refuses it after
            // the delete.
            Assert.Throws<NotSupportedException>(() => Program.Run("move", "Drive2/MCi2", "Drive"));
        }

        [Fact]
        public void DeletingAnMciPluggedIntoASlotUnplugsItPastTheDragGuardAndKeepsTheSlot()
        {
            Run("import-device-description", "-", Data("ProjectWizardsData", "drive.devdesc.xml"));
            Run("import-device-description", "-", Data("HostViewsData", "mci.devdesc.xml"));
            Run("new-project", "MciDeviceSupport" + Guid.NewGuid().ToString("N"));
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0010", "1.0.0.0");
            ((DeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>())
                .PlugIntoSlot(Program.Project, Program.Find("Drive/Empty_2").ObjectGuid, new DeviceIdentification(4096, "1060 0310", "1.0.0.0"), "MCi");
            // The slot's MCi is selected in an opened view, as the delete command needs.
            HostVerbs.OpenView(new Guid("{2C6F1A84-7D3B-4E59-A0C2-91B8E5D47F36}"), out System.Windows.Forms.Form _);
            Run("select", "Drive/MCi");

            // The host's own delete unplugs the module, which 035's guard refuses as a move; 035's delete lets it go.
            var delete = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Commands.ICommand>(new Guid("C5AAECF0-F55A-4864-871E-4584D1CCC9AF"));
            // Executed as the bare command, the delete unplugs the module, and the guard refuses
            // that as a move.
            Assert.Throws<NotSupportedException>(() => delete.ExecuteBatch(new string[0]));
            // The same guid run through the run-command verb deletes the module without the guard
            // stopping it.
            Run("run-command", "C5AAECF0-F55A-4864-871E-4584D1CCC9AF");
            Assert.Throws<ArgumentException>(() => Program.Find("Drive/MCi"));
            // The slot object is still found under its name, with no device in it.
            Assert.False(((ISlotDeviceObject2)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find("Drive/Empty_2").ObjectGuid).Object).HasDevice);
        }
    }
}

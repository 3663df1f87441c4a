/*
 * Drives the offline cyclic data screens through the host: the options page, the launch command,
 * the RtEthernet device page and its icons, the link canvas and monitoring view models, the link
 * printout, the mapping names, the multicast address pool and the time value helper. Most tests
 * first build a project with Program.Run verbs or the engine tests' Project helper, and then read
 * it through the object manager. The tests share the host's current project and its stored
 * options, so each one sets the options it depends on before it acts. They belong to the "Host"
 * collection, so xUnit runs them one after another and never in parallel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Utils;
using HostRunner;
using Moq;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>050: the offline cyclic data's screens, as the host creates and calls them.</summary>
    [Collection("Host")]
    public class OfflineCyclicDataEditorsTests
    {
        /// <summary>
        /// Component id of the options editor; it is used both to create the editor and, as a
        /// string, as the argument of the option-page verb.
        /// </summary>
        private static readonly Guid OptionsPage = new Guid("{1B714E3F-5B37-4A74-B0B0-484AF300EBF8}");
        private static readonly Guid LaunchCommand = new Guid("{8810909D-6233-4F52-A08C-3409B9B6AFE0}");
        /// <summary>
        /// Connector editor factory whose GetMatch score decides which devices get the RtEthernet
        /// page.
        /// </summary>
        private static readonly Guid DeviceEditorFactory = new Guid("{4B457CDE-2D38-4F41-BDF8-CEF963E6E6A9}");

        [Fact]
        public void TheOptionsPageShowsTheStoredOptionsAndSavesTheOnesTheUserTicks()
        {
            // Each option starts opposite to where the save should leave it: enhanced logging goes
            // from false to true and create-network goes from true to false, so both asserts at
            // the end show a real change.
            OptionManager.SetEnhancedLogging(false);
            OptionManager.SetCreateNetworkOnNewProject(true);
            // The page is filed under the Programming branch of the options tree.
            Assert.Equal(OptionRoot.Programming, ComponentManager.Singleton.CreateInstance<IOptionEditor2>(OptionsPage).OptionRoot);
            // The user ticks the page's items (the list view's check boxes) and the options dialog's OK stores them.
            Assert.True(Program.Run("option-page", OptionsPage.ToString()));
            // The option-page verb leaves its form open, and the last visible open form is taken
            // as that page.
            Form form = Application.OpenForms.Cast<Form>().Last(f => f.Visible);
            // Find searches nested controls, so the list view is found however deep the page
            // places it; Single fails if the page has none or several.
            var items = form.Controls.Find("optionslist", true).OfType<ListView>().Single().Items.Cast<ListViewItem>().ToList();
            // The tick comes from the value stored at 271, which shows the page loads the stored
            // options.
            Assert.True(items.Single(i => i.Text == "Add network on new project creation").Checked);
            // Once saved, the named item is stored as true and the item ticked at 277 as false, so
            // setting the list by one item's text leaves only that item ticked.
            Assert.True(Program.Run("set-value", "optionslist", "Enhanced RTMoE Logging"));
            Assert.True(Program.Run("option-page", OptionsPage.ToString(), "save"));
            // Disposing the form removes it from Application.OpenForms, so a later Last(f =>
            // f.Visible) cannot pick it up.
            form.Dispose();
            Assert.True(OptionManager.GetEnhancedLogging());
            Assert.False(OptionManager.GetCreateNetworkOnNewProject());
        }

        [Fact]
        public void TheLaunchCommandOpensTheProjectsOneNetworkMadeByTheEngine()
        {
            // The option is true only while new-project runs, so this project is created with its
            // network. It is set back to false so that projects made afterwards get none.
            OptionManager.SetCreateNetworkOnNewProject(true);
            Program.Run("new-project", "Links");
            OptionManager.SetCreateNetworkOnNewProject(false);
            // Console output is captured because the check of what the command opened is made on
            // the text it writes.
            var output = new StringWriter();
            TextWriter console = Console.Out;
            var frame = SystemInstances.Engine.Frame; // the command runs in the main window; it is left as it was
            Console.SetOut(output);
            try
            {
                // The engine (052) makes the project's network: the command finds it, or has the engine's factory make
                // one, then opens its editor (whose WPF resources do not load under Mono); run again, it finds that one.
                HostVerbs.RunCommand(LaunchCommand, new string[0]);
                // The second run has to reuse the network that the first run found or made; the
                // Single check at 309 shows no second network was added.
                HostVerbs.RunCommand(LaunchCommand, new string[0]);
                Assert.DoesNotContain("05eece60", output.ToString());
                // The editor factory's type name in the output shows that the command got as far
                // as opening the network's editor.
                Assert.Contains("LinkNetworkEditorFactory", output.ToString());
            }
            finally
            {
                // Both are restored in finally, so a failing run does not leave the console
                // redirected or the frame changed for later tests.
                Console.SetOut(console);
                SystemInstances.Engine.Frame = frame;
            }
            // Exactly one object in the project has a type assignable to ILinkNetwork, after
            // project creation and two launches.
            Assert.Single(SystemInstances.ObjectMgr.GetAllObjects(Program.Project),
                g => typeof(ILinkNetwork).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(Program.Project, g).ObjectType));
        }

        [Fact]
        public void TheDevicePageMatchesOnlyTheRtEthernetConnectorOfTheMakersDevicesAndNeedsTheirLinkNode()
        {
            // A fresh folder for each run keeps leftover description files from clashing with this
            // test's imports.
            string folder = Path.Combine(Path.GetTempPath(), "rt-devices-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Writes a minimal description of a type 110 device with one child connector of the
            // given module type on the RtEthernet interface, named after its file.
            string description(string file, string id, int moduleType)
            {
                string path = Path.Combine(folder, file);
                File.WriteAllText(path, $"<DeviceDescription><Device><DeviceIdentification Type=\"110\" Id=\"{id}\" Version=\"1.0.0.0\" /><DeviceInfo Name=\"{file}\" Vendor=\"V\" />"
                    + $"<Connector ModuleType=\"{moduleType}\" Role=\"Child\" ConnectorId=\"1\" Interface=\"RtEthernet\" /></Device></DeviceDescription>");
                return path;
            }
            Program.Run("new-project", "RtDevices");
            // Other differs from rt only in its id, while slot also has connector module type 100,
            // so each -1 below comes from exactly those differences.
            Program.Run("import-device-description", "-", description("rt.xml", "1060 0099", 110));
            Program.Run("import-device-description", "-", description("other.xml", "0300 0001", 110));
            Program.Run("import-device-description", "-", description("slot.xml", "1060 0098", 100));
            // A parent of "-" puts the device at the top of the project, where Find reaches it by
            // its bare name.
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Rt", "110", "1060 0099", "1.0.0.0");
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Other", "110", "0300 0001", "1.0.0.0");
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Slot", "110", "1060 0098", "1.0.0.0");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(DeviceEditorFactory);
            IDeviceObject device(string name) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(name).ObjectGuid).Object;
            // Single requires exactly one connector, which each written description has.
            int match(string name) => factory.GetMatch(device(name), device(name).Connectors.Cast<IConnector>().Single());

            // 1000 is the score for a match and -1 means the factory declines the connector.
            Assert.Equal(1000, match("Rt"));
            Assert.Equal(-1, match("Other"));
            Assert.Equal(-1, match("Slot"));
            // Rt has no link node below it, so creating its page fails, which makes the link node
            // a precondition of the page.
            var error = Assert.Throws<InvalidOperationException>(() => factory.Create(device("Rt"), device("Rt").Connectors.Cast<IConnector>().Single(), null));
            Assert.Contains("Cannot find RtEthernet node", error.Message);
            Directory.Delete(folder, true);
        }

        /// <summary>A drive with a fitted Ethernet link node and an RT module holding its own (the engine's link devices).</summary>
        private static Guid DriveWithLinkNodes(string project)
        {
            string folder = Path.Combine(Path.GetTempPath(), "rt-drive-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string description(string file, int type, string id, string role)
            {
                string path = Path.Combine(folder, file);
                // Each description has an RtEthernet connector with the given role and a parent
                // RtLink connector of module type 42001. The drive is the RtEthernet parent and rt
                // the child, which lets Rt be added below Drive.
                File.WriteAllText(path, $"<DeviceDescription><Device><DeviceIdentification Type=\"{type}\" Id=\"{id}\" Version=\"1.0.0.0\" /><DeviceInfo Name=\"{file}\" Vendor=\"V\" />"
                    + $"<Connector ModuleType=\"110\" Role=\"{role}\" ConnectorId=\"1\" Interface=\"RtEthernet\" /><Connector ModuleType=\"42001\" Role=\"Parent\" ConnectorId=\"2\" Interface=\"RtLink\" /></Device></DeviceDescription>");
                return path;
            }
            Program.Run("new-project", project);
            Program.Run("import-device-description", "-", description("drive.xml", 200, "2000 0001", "Parent"));
            Program.Run("import-device-description", "-", description("rt.xml", 110, "1060 0099", "Child"));
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "200", "2000 0001", "1.0.0.0");
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "Drive", "Rt", "110", "1060 0099", "1.0.0.0");
            // The same object type is added once below the drive (Ethernet) and once below its
            // module (Module link), giving two link devices at different levels.
            Program.Run("add-object", "CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54", "Drive", "Ethernet");
            Program.Run("add-object", "CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54", "Drive/Rt", "Module link");
            // The folder can go once the objects are added, since the tests that follow use the
            // devices only through the project.
            Directory.Delete(folder, true);
            return Program.Find("Drive").ObjectGuid;
        }

        /// <summary>
        /// Stands in for a real page factory: it records which object the base class chose as the
        /// page's node and builds no page.
        /// </summary>
        private class PageOfNode : FenveZa.OfflineCyclicData.EditorPages.EditorFactoryBase
        {
            public Guid Node;
            public override IConnectorEditor CreatePage(Guid objectGuid, int index)
            {
                Node = objectGuid;
                return null;
            }
        }

        [Fact]
        public void TheDevicePageOfAnRtModuleOpensOnTheLinkNodeTheEngineMadeBelowItsDrive()
        {
            DriveWithLinkNodes("RtPage");
            var rt = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find("Drive/Rt").ObjectGuid).Object;
            var factory = new PageOfNode();
            // The base class's Create works out the node and hands its guid to CreatePage.
            factory.Create(rt, rt.Connectors.Cast<IConnector>().First(), null);
            // The node chosen is the module's own link device and not the drive's Ethernet link
            // device.
            Assert.Equal(Program.Find("Drive/Rt/Module link").ObjectGuid, factory.Node);
        }

        [Fact]
        public void TheRtEthernetEditorsIconShowsWhetherTheLinkDeviceIsEnabled()
        {
            DriveWithLinkNodes("RtIcons");
            var factory = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Views.IHasDynamicIcons>(new Guid("{D260B70B-8F55-40C9-88F8-A3B3899311CA}"));
            // Icons are compared by the ARGB of every pixel in row order, with x = i % width and y
            // = i / width, so for width 16 index 17 is pixel (1,1).
            string pixels(Icon icon)
            {
                using (Bitmap bitmap = icon.ToBitmap())
                    return string.Join(",", Enumerable.Range(0, bitmap.Width * bitmap.Height).Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb()));
            }
            string enabled = pixels(FenveZa.OfflineCyclicData.Properties.Resources.RTEthernet), disabled = pixels(FenveZa.OfflineCyclicData.Properties.Resources.RTEthernet_disable);
            // The two resource icons must differ, or the equality checks below would prove
            // nothing.
            Assert.NotEqual(enabled, disabled);

            void enable(bool value)
            {
                // The change is made on a copy taken for modification and written back with
                // SetObject, so GetSmallIcon reads the stored state.
                IMetaObject link = SystemInstances.ObjectMgr.GetObjectToModify(Program.Project, Program.Find("Drive/Ethernet").ObjectGuid);
                ((FenveZa.OfflineCyclicData.Devices.ILinkDevice)link.Object).Enabled = value;
                SystemInstances.ObjectMgr.SetObject(link, true, null);
            }

            // A new link device starts disabled (but for a standalone-SML device).
            Assert.Equal(disabled, pixels(factory.GetSmallIcon(Program.Find("Drive/Ethernet"))));
            enable(true);
            Assert.Equal(enabled, pixels(factory.GetSmallIcon(Program.Find("Drive/Ethernet"))));
            // The drive's own icon still shows disabled, so only the link device's icon follows
            // its Enabled flag.
            Assert.Equal(disabled, pixels(factory.GetSmallIcon(Program.Find("Drive"))));
            enable(false);
            // The large icon follows the same state as the small one.
            Assert.Equal(disabled, pixels(factory.GetLargeIcon(Program.Find("Drive/Ethernet"))));
        }

        [Fact]
        public void TheLinkCanvasDrawsADriveWithItsFittedEthernetAndItsModulesLinkDevices()
        {
            Guid drive = DriveWithLinkNodes("RtCanvas");
            // Builds the canvas model of the drive from a wrapper of the stored drive object, with
            // no parent view models.
            var logical = new FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive(null,
                new FenveZa.OfflineCyclicData.ViewModel.TopLevelDeviceViewModel(new FenveZa.OfflineCyclicData.Objects.DeviceObjectWrapper(Program.Project, drive), null));
            Assert.Equal("Ethernet", logical.FittedEthernet.LinkableDevice.MetaObject.Name);
            // The drive's linkable device is the same instance as its fitted Ethernet's.
            Assert.Same(logical.FittedEthernet.LinkableDevice, logical.LinkableDevice);
            Assert.Equal("Module link", Assert.Single(logical.Options).LinkableDevice.MetaObject.Name);
            // Each option, here only the module's link device, points back to the logical drive as
            // its parent.
            Assert.Same(logical, logical.Options[0].Parent);
        }

        /// <summary>
        /// Minimal linkable device that returns a given device view model and exposes the given
        /// monitor as its online device; a null monitor is allowed where nothing is monitored.
        /// </summary>
        private class MonitoredDevice : FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
        {
            private readonly FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel _device;
            public MonitoredDevice(FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel device, FenveZa.OfflineCyclicData.Monitoring.IDeviceMonitor monitor) { _device = device; OnlineDevice = monitor; }
            public override FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel LinkableDevice => _device;
        }

        /// <summary>While monitoring, a link whose publisher reports an error stays in error when a later
        /// subscriber is only in edit mode.</summary>
        [Fact]
        public void AMonitoredLinkStaysInErrorWhenALaterDeviceIsOnlyInEditMode()
        {
            OfflineCyclicEngineTests.Project(true);
            FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel device(string drive) => new FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel(
                new FenveZa.OfflineCyclicData.Objects.LinkDeviceWrapper(Program.Project, Program.Find(drive + "/RT").ObjectGuid, 0), null);
            // Mocks a device monitor whose GetLinkMonitor(5, direction) returns a link monitor
            // over the stored link 5 of that direction, with the given state. The overrun value is
            // a default mock.
            FenveZa.OfflineCyclicData.Monitoring.IDeviceMonitor online(LinkDirection direction, FenveZa.OfflineCyclicData.Monitoring.CyclicLinkState state)
            {
                var link = Mock.Of<FenveZa.OfflineCyclicData.Monitoring.ILinkMonitor>(m => m.BaseLink == FenveZa.OfflineCyclicData.CyclicSysInstances.LinkManager.GetReadOnlyLinks(5).Single(l => l.LinkDirection == direction)
                    && m.State == Mock.Of<FenveZa.OfflineCyclicData.Monitoring.IOnlineValue<FenveZa.OfflineCyclicData.Monitoring.CyclicLinkState>>(v => v.Value == state)
                    && m.LinkProcessOverrun == Mock.Of<FenveZa.OfflineCyclicData.Monitoring.IOnlineValue<bool>>());
                return Mock.Of<FenveZa.OfflineCyclicData.Monitoring.IDeviceMonitor>(d => d.GetLinkMonitor(5, direction) == link);
            }
            var d1 = device("D1");
            // Link 5 of D1, with the publisher D1 in Error and the subscriber D2 in Edit.
            var logical = new FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel(d1.Links.Single(l => l.LinkId == 5), new System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel>(),
                new MonitoredDevice(d1, online(LinkDirection.Publish, FenveZa.OfflineCyclicData.Monitoring.CyclicLinkState.Error)),
                new MonitoredDevice(device("D2"), online(LinkDirection.Subscribe, FenveZa.OfflineCyclicData.Monitoring.CyclicLinkState.Edit)));
            var changed = new System.Collections.Generic.List<string>();
            logical.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // EnableMonitoring is non-public, so it is called by reflection, as the views would
            // trigger it.
            typeof(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel).GetMethod("EnableMonitoring", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logical, new object[] { true });
            Assert.Equal(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkState.Error, logical.OverallState);
            Assert.Equal(2, logical.Errors.Count);
            // The views bound to the online flag are told it is now set.
            Assert.True(logical.IsOnline);
            Assert.Contains("IsOnline", changed);
        }

        /// <summary>A link whose subscribe links are a synchronized one and a cyclic one mixes both, in either order.</summary>
        [Fact]
        public void ALinkWithSynchronizedAndCyclicSubscribeLinksMixesBothInEitherOrder()
        {
            OfflineCyclicEngineTests.Project(true);
            var d1 = new FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel(new FenveZa.OfflineCyclicData.Objects.LinkDeviceWrapper(Program.Project, Program.Find("D1/RT").ObjectGuid, 0), null);
            var sync = d1.Links.Single(l => l.LinkId == 5);
            var cyclic = d1.Links.Single(l => l.LinkId == 7);
            // Each call builds a new logical link on the synchronized link with the given
            // subscribe links in order; monitors are null because only LinkMix is read.
            FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkTypeMix mix(params FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel[] links) => new FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel(sync,
                new System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel>(links), new MonitoredDevice(d1, null), new MonitoredDevice(d1, null)).LinkMix;
            Assert.Equal(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkTypeMix.Both, mix(sync, cyclic));
            Assert.Equal(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkTypeMix.Both, mix(cyclic, sync));
        }

        [Fact]
        public void TheDeviceWrapperListsEveryLinkDeviceBelowOneModule()
        {
            Guid drive = DriveWithLinkNodes("RtTwoLinks");
            // A second link device below the same module, added after Module link.
            Assert.True(Program.Run("add-object", "CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54", "Drive/Rt", "Second link"));
            var wrapper = new FenveZa.OfflineCyclicData.Objects.DeviceObjectWrapper(Program.Project, drive);
            // The wrapper lists both link devices below the module, in the order they were added.
            Assert.Equal(new[] { "Module link", "Second link" }, wrapper.Options.Select(o => o.MetaObject.Name));
        }

        [Fact]
        public void ThePrintoutListsEachLinkWithItsDirectionTheMappingsInUseAndItsSettings()
        {
            IMapping mapping(MappingType type, string name, int slot)
            {
                var m = new Mock<IMapping>();
                m.SetupGet(x => x.Type).Returns(type);
                m.SetupGet(x => x.Name).Returns(name);
                // Menu and parameter are the same for every mapping; only the type, name and slot
                // vary.
                m.SetupGet(x => x.Menu).Returns(18);
                m.SetupGet(x => x.Param).Returns(11);
                m.SetupGet(x => x.Slot).Returns(slot);
                return m.Object;
            }
            ICyclicLink link(int id, LinkDirection direction, params IMapping[] mappings)
            {
                var l = new Mock<ICyclicLink>();
                l.SetupGet(x => x.LinkId).Returns(id);
                l.SetupGet(x => x.LinkName).Returns("Link" + id);
                l.SetupGet(x => x.FullDevicePathName).Returns("Link" + id + " (Drive1)");
                l.SetupGet(x => x.LinkDirection).Returns(direction);
                l.SetupGet(x => x.Mappings).Returns(mappings);
                l.SetupGet(x => x.SamplePeriod).Returns(4);
                l.SetupGet(x => x.TransportAddress).Returns(IPAddress.Loopback);
                l.SetupGet(x => x.TimeoutHandler).Returns(Mock.Of<ITimeoutHandler>(h => h.Action == TimeoutAction.HoldLastValue && h.Timeout == 5000));
                l.SetupGet(x => x.LateDataHandler).Returns(Mock.Of<ILateDataHandler>(h => h.Action == LateDataAction.Use));
                return l.Object;
            }
            // Link 5 as publisher, with a Single mapping in slot 255 and an Empty one, and as
            // subscriber with a Block mapping in slot 2.
            var printed = new[]
            {
                link(5, LinkDirection.Publish, mapping(MappingType.Single, "Speed", 255), mapping(MappingType.Empty, "Spare", 1)),
                link(5, LinkDirection.Subscribe, mapping(MappingType.Block, "Speed", 2)),
            };
            var links = Mock.Of<ILinkManager>(m => m.GetReadOnlyLinks() == printed);
            // The painter type is non-public, so it is loaded by its assembly-qualified name, and
            // a missing type throws rather than giving null.
            Type painterType = Type.GetType("FenveZa.OfflineCyclicData.Editors.WinformsHost.CyclicLinkPrintPainter, FenveZa.OfflineCyclicData.Editors.plugin", true);
            var painter = (IPrintPainter)Activator.CreateInstance(painterType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { links }, null);
            // The printed text is read from the painter's private reader right after construction,
            // which shows the constructor builds the whole text.
            string text = ((StringReader)painterType.GetField("_reader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(painter)).ReadToEnd();

            // Drive1 appears only in FullDevicePathName, so the header takes the device name from
            // there, and the direction picks the word after the id.
            Assert.Contains("Link ID: 5 (Transmitter - Drive1)", text);
            Assert.Contains("Link ID: 5 (Reciever - Drive1)", text);
            // Slot 255 prints as Self, while slot 2 below prints as its number.
            Assert.Contains("Name: Speed, Menu: 18, Parameter: 11, Slot: Self", text);
            Assert.Contains("Name: Speed, Menu: 18, Parameter: 11, Slot: 2", text);
            // The Empty mapping is left out of the printout.
            Assert.DoesNotContain("Spare", text);
            Assert.Contains("Timout Handler - Action: HoldLastValue, Timeout: 5000", text);
            Assert.Contains("Late data handler - Action: Use", text);
            // Without a link manager the constructor throws, and reflection wraps that exception
            // in a TargetInvocationException.
            Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(painterType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { null }, null));
        }

        [Fact]
        public void RaisingTheActiveMappingsKeepsTheReusedSlotsNameUnlessAnActiveMappingHasIt()
        {
            IMapping mapping(MappingType type, string name, int index)
            {
                // SetupAllProperties makes every property a settable stub, so the mapping
                // collection can rename them.
                var m = new Mock<IMapping>().SetupAllProperties().Object;
                m.Type = type;
                m.Name = name;
                m.Index = index;
                return m;
            }
            var mappings = new FenveZa.OfflineCyclicData.ViewModel.MappingCollectionViewModel(new[]
                { mapping(MappingType.Single, "Mapping0", 0), mapping(MappingType.Empty, "Mapping1", 1), mapping(MappingType.Empty, "Mapping0", 2) });
            // Raising the count to 2 activates index 1, whose name is unique and kept. Raising it
            // to 3 activates index 2, whose name is already held by active index 0, so it gets a
            // new name, Mapping3 here.
            mappings.ActiveMappings = 2;
            Assert.Equal("Mapping1", mappings[1].Name);
            mappings.ActiveMappings = 3;
            Assert.Equal("Mapping3", mappings[2].Name);
        }

        [Fact]
        public void ALinkThatStaysUnicastGivesItsEasyModeAddressBackToTheEasyModePool()
        {
            OfflineCyclicEngineTests.Project(false);
            Assert.True(Program.Run("create", "1724BED7-B347-4A13-9402-4C0C3CB2BEA3", "Network", "Fast"));
            var pool = FenveZa.OfflineCyclicData.CyclicSysInstances.MulticastAddressPool;
            // Takes an easy-mode address from the pool before the link holds it.
            IPAddress easy = pool.GetNextAddress(false);
            ICyclicLink publisher = FenveZa.OfflineCyclicData.CyclicSysInstances.LinkManager.CreatePublisher(OfflineCyclicEngineTests.LinkDevice("D1"), 9, LinkType.NonSynchronous, 10000, 2, Program.Find("Network/Fast").ObjectGuid);
            // The publisher's transport address is set to the easy-mode address and written back
            // to the project.
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(Program.Project, publisher.MetaObject.ObjectGuid);
            ((ICyclicLink)meta.Object).TransportAddress = easy;
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel device(string drive) => new FenveZa.OfflineCyclicData.ViewModel.LinkDeviceViewModel(
                new FenveZa.OfflineCyclicData.Objects.LinkDeviceWrapper(Program.Project, Program.Find(drive + "/RT").ObjectGuid, 0), null);
            var devices = new System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.Tabs.Sections.SubscribingDevice>();
            // D2 subscribes to D1's only link, the publisher made at 560.
            devices.Add(new FenveZa.OfflineCyclicData.Tabs.Sections.SubscribingDevice(device("D2"), devices) { PublishingLink = device("D1").Links.Single() });
            // After the subscription is made active, the easy-mode address is back in the pool's
            // available addresses and not among its dynamic ones.
            devices[0].IsSubscribingToActiveLink = true;
            Assert.Contains(easy, pool.AvailableAddresses);
            Assert.DoesNotContain(easy, pool.AvailableDynamicAddresses);
        }

        [Fact]
        public void TimeValuesConvertWithTheirRoundingAndShowInTheLargestUnitTheyReach()
        {
            // 1500 µs is 1.5 ms: Up gives 2, while Down and None both give 1.
            Assert.Equal(2, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.Up).As(TimeUnit.Ms));
            Assert.Equal(1, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.Down).As(TimeUnit.Ms));
            Assert.Equal(1, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.None).As(TimeUnit.Ms));
            // Converting to a smaller unit needs no rounding: 1500 µs × 1000 = 1500000 ns.
            Assert.Equal(1500000, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.None).As(TimeUnit.Nano));
            // The long form uses the largest unit that the value reaches: 1500 µs becomes 1.5 ms
            // and 250000 ns becomes 250 µs, while zero is shown in ns whatever its unit.
            Assert.Equal("1.5 ms", new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.None).ToLongString());
            Assert.Equal("250 µs", new TimeValueHelper(TimeUnit.Nano, 250000, RoundingMode.None).ToLongString());
            Assert.Equal("0 ns", new TimeValueHelper(TimeUnit.Ms, 0, RoundingMode.None).ToLongString());
        }
    }
}

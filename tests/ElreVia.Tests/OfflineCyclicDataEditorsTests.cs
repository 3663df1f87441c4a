using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Utils;
using HostRunner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>050: the offline cyclic data's screens, as the host creates and calls them.</summary>
    [Collection("Host")]
    public class OfflineCyclicDataEditorsTests
    {
        private static readonly Guid OptionsPage = new Guid("{1B714E3F-5B37-4A74-B0B0-484AF300EBF8}");
        private static readonly Guid LaunchCommand = new Guid("{8810909D-6233-4F52-A08C-3409B9B6AFE0}");
        private static readonly Guid DeviceEditorFactory = new Guid("{4B457CDE-2D38-4F41-BDF8-CEF963E6E6A9}");

        /// <summary>A network object of the project (the engine's own is part 052's).</summary>
        private class Network : PlainObject, ILinkNetwork
        {
            public string Description => "test network";
        }

        [Fact]
        public void TheOptionsPageShowsTheStoredOptionsAndSavesTheOnesTheUserTicks()
        {
            OptionManager.SetEnhancedLogging(false);
            OptionManager.SetCreateNetworkOnNewProject(true);
            var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor2>(OptionsPage);
            Assert.Equal(OptionRoot.Programming, editor.OptionRoot);
            using (var form = new Form())
            {
                Control page = editor.CreateControl();
                form.Controls.Add(page);
                form.Show();
                Application.DoEvents();
                var items = page.Controls.Find("optionslist", true).OfType<ListView>().Single().Items.Cast<ListViewItem>().ToList();
                Assert.True(items.Single(i => i.Text == "Add network on new project creation").Checked);
                items.Single(i => i.Text == "Enhanced RTMoE Logging").Checked = true;
                items.Single(i => i.Text == "Add network on new project creation").Checked = false;
                string message = null;
                Control failed = null;
                Assert.True(editor.Save(page, ref message, ref failed));
            }
            Assert.True(OptionManager.GetEnhancedLogging());
            Assert.False(OptionManager.GetCreateNetworkOnNewProject());
        }

        [Fact]
        public void TheLaunchCommandOpensTheProjectsNetworkFoundByTypeAndAsksTheEngineForOneOnlyWhenThereIsNone()
        {
            Program.Run("new-project", "Links");
            var output = new StringWriter();
            TextWriter console = Console.Out;
            var frame = SystemInstances.Engine.Frame; // the command runs in the main window; it is left as it was
            Console.SetOut(output);
            try
            {
                // No network yet: the engine's network factory is asked for one (not in the build here).
                HostVerbs.RunCommand(LaunchCommand, new string[0]);
                Assert.Contains("05eece60", output.ToString());

                output.GetStringBuilder().Clear();
                SystemInstances.ObjectMgr.AddObject(Program.Project, Guid.Empty, Guid.NewGuid(), new Network(), "Renamed network", -1);
                HostVerbs.RunCommand(LaunchCommand, new string[0]);
                Assert.DoesNotContain("05eece60", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
                SystemInstances.Engine.Frame = frame;
            }
            Assert.Single(SystemInstances.ObjectMgr.GetAllObjects(Program.Project),
                g => typeof(ILinkNetwork).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(Program.Project, g).ObjectType));
        }

        [Fact]
        public void TheDevicePageMatchesOnlyTheRtEthernetConnectorOfTheMakersDevicesAndNeedsTheirLinkNode()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rt-devices-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string description(string file, string id, int moduleType)
            {
                string path = Path.Combine(folder, file);
                File.WriteAllText(path, $"<DeviceDescription><Device><DeviceIdentification Type=\"110\" Id=\"{id}\" Version=\"1.0.0.0\" /><DeviceInfo Name=\"{file}\" Vendor=\"V\" />"
                    + $"<Connector ModuleType=\"{moduleType}\" Role=\"Child\" ConnectorId=\"1\" Interface=\"RtEthernet\" /></Device></DeviceDescription>");
                return path;
            }
            Program.Run("new-project", "RtDevices");
            Program.Run("import-device-description", "-", description("rt.xml", "1060 0099", 110));
            Program.Run("import-device-description", "-", description("other.xml", "0300 0001", 110));
            Program.Run("import-device-description", "-", description("slot.xml", "1060 0098", 100));
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Rt", "110", "1060 0099", "1.0.0.0");
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Other", "110", "0300 0001", "1.0.0.0");
            Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Slot", "110", "1060 0098", "1.0.0.0");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(DeviceEditorFactory);
            IDeviceObject device(string name) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(name).ObjectGuid).Object;
            int match(string name) => factory.GetMatch(device(name), device(name).Connectors.Cast<IConnector>().Single());

            Assert.Equal(1000, match("Rt"));
            Assert.Equal(-1, match("Other"));
            Assert.Equal(-1, match("Slot"));
            var error = Assert.Throws<InvalidOperationException>(() => factory.Create(device("Rt"), device("Rt").Connectors.Cast<IConnector>().Single(), null));
            Assert.Contains("Cannot find RtEthernet node", error.Message);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TimeValuesConvertWithTheirRoundingAndShowInTheLargestUnitTheyReach()
        {
            Assert.Equal(2, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.Up).As(TimeUnit.Ms));
            Assert.Equal(1, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.Down).As(TimeUnit.Ms));
            Assert.Equal(1, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.None).As(TimeUnit.Ms));
            Assert.Equal(1500000, new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.None).As(TimeUnit.Nano));
            Assert.Equal("1.5 ms", new TimeValueHelper(TimeUnit.Micro, 1500, RoundingMode.None).ToLongString());
            Assert.Equal("250 µs", new TimeValueHelper(TimeUnit.Nano, 250000, RoundingMode.None).ToLongString());
            Assert.Equal("0 ns", new TimeValueHelper(TimeUnit.Ms, 0, RoundingMode.None).ToLongString());
        }
    }
}

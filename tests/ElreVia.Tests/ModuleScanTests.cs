using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.BririNia.Modules.Scanning;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.NetworkScanner;
using FenveZa.MachineControlStudio.ProjectBuilder;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The I/O coupler family's (026) "Scan for modules.." and startup-parameter editors as the host
    /// joins them; the scanned coupler is the network stand-in's (NetworkScannerData/network.xml).</summary>
    [Collection("Host")]
    public class ModuleScanTests
    {
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static IDeviceObject Dev(string path) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        private static string Data(string folder, string file) => Path.Combine(Path.GetDirectoryName(typeof(ModuleScanTests).Assembly.Location), folder, file);

        /// <summary>A project of the IO-210 BC coupler (bin/DeviceDescriptions.xml) with two IO slices.</summary>
        private static void Project()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Scan");
            Run("add-object", Device, "-", "Coupler", "42002", "1060 2004", "1.0.0.0");
            Run("add-object", Device, "Coupler", "A", "68", "0200 0007", "2.0.0.0");
            Run("add-object", Device, "Coupler", "B", "68", "0200 0007", "2.0.0.0");
        }

        /// <summary>The command is offered in the context menu only, and only while the one selected device is a
        /// coupler (type 42002): not with nothing selected, not for one of its modules.</summary>
        [Fact]
        public void ScanForModulesIsOfferedForTheSelectedCouplerOnly()
        {
            Project();
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{420CA7A9-3DB6-47C7-87F4-E8903A67AD9B}"));
            Assert.False(command.Enabled);
            Run("select", "Coupler");
            Assert.True(command.Enabled);
            Assert.True(command.IsVisible(true));
            Assert.False(command.IsVisible(false));
            Run("select", "Coupler/A");
            Assert.False(command.Enabled);
        }

        /// <summary>As the scanning window fills its list: the coupler scanned, each slot's resolver and its row.
        /// The first slot matches, the second holds a module the repository does not know; a coupler where nothing
        /// answers leaves every slot empty online, to be removed.</summary>
        [Fact]
        public void TheScanListsEachSlotOfProjectAndCoupler()
        {
            Project();
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Data("NetworkScannerData", "network.xml"));
            try
            {
                string[] Rows(string stAddress)
                {
                    var coupler = ComponentManager.Singleton.CreateInstance<INetworkCoupler>(new Guid("{33DABE92-6D7C-4277-B3EA-54A424350E45}"));
                    coupler.PopulateCoupler(42007, 68, Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress(stAddress));
                    ICouplerDeviceResolver resolver = ComponentManager.Singleton.CreateInstance<IDeviceResolverManager>(new Guid("{F965B8B5-97AC-4E64-89D4-5AFC84C300DD}"))
                        .GetCouplerResolver(Dev("Coupler"), coupler);
                    return resolver.ModuleResolvers.Select((r, i) => new ModuleViewModel(r, i + 1))
                        .Select(m => $"{m.ModulePosition} {m} {m.ProjectResolutionAction}").ToArray();
                }

                Assert.Equal(new[]
                {
                    "1 Project : (IO slice) -> Online : (IO slice) Ok",
                    "2 Project : (IO slice) -> Online : (Unknown Module (0x002b)) Out_of_Scope",
                }, Rows("127.0.0.2"));
                Assert.Equal(new[]
                {
                    "1 Project : (IO slice) -> Online : (<Empty>) Remove_module",
                    "2 Project : (IO slice) -> Online : (<Empty>) Remove_module",
                }, Rows("127.0.0.9"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>Both startup-parameter editors serve the I/O module connector of a coupler (score 200), not a
        /// connector of another interface.</summary>
        [Fact]
        public void TheStartupParameterEditorsServeTheCouplersIoModuleConnector()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Editors");
            string file = Path.Combine(Path.GetTempPath(), "rtmoe-coupler.devdesc.xml");
            File.WriteAllText(file, File.ReadAllText(Data("IoCouplerData", "coupler.devdesc.xml"))
                .Replace("Interface=\"CT_Startup_Parameters\"", "Interface=\"FenveZa.IoModule\"").Replace("0300 0001", "0300 0002"));
            Run("import-device-description", "-", file);
            Run("import-device-description", "-", Data("IoCouplerData", "coupler.devdesc.xml"));
            Run("add-object", Device, "-", "IoModule", "42002", "0300 0002", "1.0.0.0");
            Run("add-object", Device, "-", "Other", "42002", "0300 0001", "1.0.0.0");
            int[] Match(string path) => new[] { "{C60FA0C1-6AEB-4043-BCAA-E6F1568AF48C}", "{76C53898-87EF-473C-8C38-507A9C16C6BD}" }
                .Select(g => ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid(g)).GetMatch(Dev(path), Dev(path).Connectors.Cast<IConnector>().First())).ToArray();
            Assert.Equal(new[] { 200, 200 }, Match("IoModule"));
            Assert.Equal(new[] { -1, -1 }, Match("Other"));
        }
    }
}

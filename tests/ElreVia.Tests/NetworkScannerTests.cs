using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Host;
using FenveZa.Comms.Discovery;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.NetworkScanner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The network scanner (042, 043) as the host joins it; the devices on the network are the
    /// network stand-in's, listed in NetworkScannerData/network.xml.</summary>
    [Collection("Host")]
    public class NetworkScannerTests : IDisposable
    {
        private static readonly Guid CouplerScanner = new Guid("{CDF02AF1-9D7C-4C29-9594-C66713904620}");
        private static readonly Guid Coupler = new Guid("{33DABE92-6D7C-4277-B3EA-54A424350E45}");
        private static readonly Guid AddDeviceFromNetworkScan = new Guid("{C99008BD-45D9-4DA4-B175-86ED72140ACD}");
        private static readonly Guid NewProjectFromNetworkScan = new Guid("{2D299096-1F52-4B1B-90A0-E69BE26E075F}");

        public NetworkScannerTests()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(Path.GetDirectoryName(typeof(NetworkScannerTests).Assembly.Location), "NetworkScannerData", "network.xml"));
        }

        public void Dispose() => Environment.SetEnvironmentVariable("COMMS_NETWORK", null);

        private static INetworkCoupler Scan(string stAddress)
        {
            var coupler = ComponentManager.Singleton.CreateInstance<INetworkCoupler>(Coupler);
            coupler.PopulateCoupler(42007, 68, Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress(stAddress));
            return coupler;
        }

        /// <summary>A coupler of profile 401 reports its modules, described by the repository's module of the
        /// category with that id (bin/DeviceDescriptions.xml: the IO slice is 0x1A); a device of another profile
        /// and an address where nothing answers fail; a scan without an address does not start.</summary>
        [Fact]
        public void TheCouplerScanDescribesTheFittedModules()
        {
            INetworkCoupler coupler = Scan("127.0.0.2");
            Assert.Equal(CouplerScanStatus.Success, coupler.ScanStatus);
            Assert.Equal("IO coupler", coupler.CouplerName);
            Assert.Equal(new uint[] { 0x1A, 0x2B }, coupler.FittedModules.Select(m => m.ModuleId));
            Assert.Equal(new[] { "IO slice", null }, coupler.FittedModules.Select(m => m.ModuleDescription?.DeviceInfo.Name));

            Assert.Equal(CouplerScanStatus.NotDS401, Scan("127.0.0.3").ScanStatus);
            Assert.Equal(CouplerScanStatus.CommsError, Scan("127.0.0.9").ScanStatus);
            Assert.False(ComponentManager.Singleton.CreateInstance<INetworkCouplerScanner>(CouplerScanner).Go(42007, 68, Protocol.EthernetProtocol(), null));

            // From the devices a network scan found, without asking the coupler again.
            var found = (INetworkScanCanOpenDevice)DiscoveryManager.DiscoveryService.Discover(DiscoverySettings.LoadDefaults(null)).First();
            INetworkCoupler scanned = ComponentManager.Singleton.CreateInstance<INetworkCouplerScanner>(CouplerScanner).GetCoupler(42007, 68, found);
            Assert.Equal(new uint[] { 0x1A, 0x2B }, scanned.FittedModules.Select(m => m.ModuleId));
        }

        /// <summary>The scanner's settings are kept as XML in the user options; none kept gives the defaults.</summary>
        [Fact]
        public void TheScannerSettingsAreKeptInTheUserOptions()
        {
            DiscoverySettings defaults = NetworkScannerOptionsHelper.NetworkScannerSettings;
            int nHash = NetworkScannerOptionsHelper.NetworkScannerSettingsHash;
            var settings = DiscoverySettings.LoadDefaults(null);
            settings.EndAddress = "127.0.0.3";
            NetworkScannerOptionsHelper.NetworkScannerSettings = settings;
            try
            {
                Assert.Equal("127.0.0.3", NetworkScannerOptionsHelper.NetworkScannerSettings.EndAddress);
                Assert.NotEqual(nHash, NetworkScannerOptionsHelper.NetworkScannerSettingsHash);
            }
            finally
            {
                NetworkScannerOptionsHelper.NetworkScannerSettings = defaults;
            }
        }

        /// <summary>"New Project from Network Scan" asks the host's File / New Project for a project from its
        /// template, named after the template in the first folder of the options that has no such project yet.</summary>
        [Fact]
        public void NewProjectFromNetworkScanFillsTheArgumentsOfFileNew()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(folder, "NetworkScan1.project"), string.Empty);
            NetworkScannerOptionsHelper.NewProjectLocations.Insert(0, folder);
            try
            {
                var command = (IStandardCommand)((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(NewProjectFromNetworkScan);
                string[] arguments = command.CreateBatchArguments();
                Assert.Equal(new[] { "NetworkScan2", folder, "NetworkScan2", string.Empty }, arguments.Skip(1));
                Assert.True(File.Exists(arguments[0]));
                Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(arguments.Take(1).ToArray()));
            }
            finally
            {
                NetworkScannerOptionsHelper.NewProjectLocations.Remove(folder);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>"Add Device from Network Scan" is offered with nothing selected in the primary project and
        /// takes no batch arguments (its scan dialog is WPF and does not run here).</summary>
        [Fact]
        public void AddDeviceFromNetworkScanTakesNoArguments()
        {
            Assert.True(HostRunner.Program.Run("new-project", "Scan" + Guid.NewGuid().ToString("N")));
            ICommand command = ((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(AddDeviceFromNetworkScan);
            Assert.True(command.Enabled);
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "127.0.0.2" }));
        }
    }
}

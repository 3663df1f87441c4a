using System;
using System.IO;
using System.Linq;
using System.Net;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;
using FenveZa.OfflineCyclicData;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Files;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Networks;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The offline cyclic data engine (052) and its script driver (051) as the host joins them: a link
    /// network and three RT Ethernet drives D1..D3 with link devices (OfflineCyclicEngineData).</summary>
    [Collection("Host")]
    public class OfflineCyclicEngineTests
    {
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";
        private const string NetworkFactory = "05EECE60-E7A6-478B-B238-9D5F6F8C080C";
        private const string LinkDeviceFactory = "CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54";

        internal static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(OfflineCyclicEngineTests).Assembly.Location), "OfflineCyclicEngineData", file);

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        internal static ILinkDevice LinkDevice(string drive) => (ILinkDevice)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(drive + "/RT").ObjectGuid).Object;

        private static ICyclicLink[] Links(string drive) => CyclicSysInstances.LinkManager.GetReadOnlyLinks().Where(l => l.MetaObject.ParentObjectGuid == LinkDevice(drive).MetaObject.ObjectGuid).ToArray();

        /// <summary>A new project without the network the engine adds by itself, a PLC with an application, the drives with their addresses
        /// and link devices; links: the script's (links.py) when asked.</summary>
        internal static void Project(bool links)
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Links");
            Run("import-device-description", "-", Data("drive.devdesc.xml"));
            Run("add-object", NetworkFactory, "-", "Network");
            Run("add-object", Device, "-", "PLC", "4096", "1000 0001");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            for (int i = 1; i <= 3; i++)
            {
                Run("add-object", Device, "-", "D" + i, "4096", "1060 0313", "1.0.0.0");
                Run("add-object", LinkDeviceFactory, "D" + i, "RT");
                Run("call", "$a=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", "127.0.0.1" + i);
                Run("call", "/D" + i, "get_CommunicationSettings");
                Run("call", "-", "set_Address", "$a");
            }
            if (links)
                Run("run-script", Data("links.py"));
        }

        /// <summary>The network factory adds the project's one network at the root; a second is refused, and a
        /// link device goes only below a device with an RT Ethernet connector.</summary>
        [Fact]
        public void TheNetworkFactoryAddsOneNetworkAndLinkDevicesGoBelowRtEthernetDevices()
        {
            Project(false);
            Assert.Single(ProjectHelperObjects<ILinkNetwork>());
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("add-object", NetworkFactory, "-", "Network2"));
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("add-object", LinkDeviceFactory, "Network", "RT"));
            Assert.Single(ProjectHelperObjects<ILinkNetwork>());
        }

        private static object[] ProjectHelperObjects<T>() => SystemInstances.ObjectMgr.GetAllObjects(HostRunner.Program.Project)
            .Select(g => SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, g).Object).OfType<T>().Cast<object>().ToArray();

        /// <summary>The script driver's link manager creates a publisher and its subscribers with the mappings the
        /// devices take (parameter blocks in registers 72 and 73), refuses a second publisher of a link id on one
        /// device, and removing the last subscriber of a link removes its publisher.</summary>
        [Fact]
        public void ScriptsCreateAndRemoveLinksThroughTheLinkManager()
        {
            Project(true);
            Assert.Equal(new[] { "Publish_Sync_ID5", "Subscribe_Cyclic_ID7" }, Links("D1").Select(l => l.LinkName).ToArray());
            Assert.Equal(new[] { "Subscribe_Sync_ID5", "Publish_Cyclic_ID7" }, Links("D2").Select(l => l.LinkName).ToArray());
            ICyclicLink subscriber = Links("D2")[0];
            Assert.Equal(new[] { 0, 1, 2 }, subscriber.Mappings.Where(m => m.Type != FenveZa.OfflineCyclicData.Links.Mappings.MappingType.Empty).Select(m => m.Param).ToArray());
            Assert.Equal(73, subscriber.Mappings.First().Menu);

            CyclicSysInstances.LinkManager.RemoveDeviceLinks(LinkDevice("D3"), 7, LinkDirection.Subscribe);
            Assert.Equal(2, CyclicSysInstances.LinkManager.GetReadOnlyLinks(7).Count());
            CyclicSysInstances.LinkManager.RemoveDeviceLinks(LinkDevice("D1"), 7, LinkDirection.Subscribe);
            Assert.Empty(CyclicSysInstances.LinkManager.GetReadOnlyLinks(7));
        }

        /// <summary>The runner's words that make Project(true)'s project in a program of its own (the build hook
        /// and the download are run there, as the host runs them on its message loop).</summary>
        internal static string ProgramProject()
        {
            string words = "call FenveZa.OfflineCyclicData.Options.OptionManager SetCreateNetworkOnNewProject false + new-project Links"
                + " + import-device-description - \"" + Data("drive.devdesc.xml") + "\" + add-object " + NetworkFactory + " - Network"
                + " + add-object " + Device + " - PLC 4096 \"1000 0001\" + add-object ECADC42E-716E-4FF3-A93C-0CD143F9743F PLC App";
            for (int i = 1; i <= 3; i++)
                words += $" + add-object {Device} - D{i} 4096 \"1060 0313\" 1.0.0.0 + add-object {LinkDeviceFactory} D{i} RT"
                    + $" + call $a{i}=08E5A365-A897-4653-BB01-31E3CBFF41D1 SetAddress 127.0.0.1{i} + call /D{i} get_CommunicationSettings + call - set_Address $a{i}";
            return words + " + run-script \"" + Data("links.py") + "\"";
        }

        /// <summary>Compiling an application sets the links' transport addresses (the one subscriber's interface,
        /// a pool multicast address for two) and VLAN on devices with synchronous links, then validates the
        /// project: a second active publisher of link id 5 fails it.</summary>
        [Fact]
        public void CompilingSetsTheTransportAddressesAndValidatesTheLinks()
        {
            const string Addresses = " + call /D1/RT/Publish_Sync_ID5 get_TransportAddress + call - ToString + call /D2/RT/Publish_Cyclic_ID7 get_TransportAddress + call - ToString + call /D1/RT get_VlanEnabled";
            string output = HostFixture.RunProgram(ProgramProject() + " + generate-code PLC/App + messages" + Addresses
                + " + run-script \"" + Data("second-publisher.py") + "\" + generate-code PLC/App + messages", out int exitCode);
            Assert.Equal(0, exitCode);
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("127.0.0.12", lines);
            Assert.Contains("239.255.1.1", lines);
            Assert.Contains("True", lines);
            Assert.Equal(2, lines.Count(l => l == "Error: Publish_Sync_ID5: link ID 5 is published by more than one active link."));
        }

        /// <summary>The AutoCode generator of a link device gives the parameter-access entries of its published
        /// (OUT) and subscribed (IN) mappings.</summary>
        [Fact]
        public void TheAutoCodeGeneratorListsTheLinkDevicesMappings()
        {
            Project(true);
            using (var factory = ComponentManager.Singleton.CreateInstance<IAutoCodeGeneratorFactory>(new Guid("40FA935D-7EA5-42D7-AEC4-05F0E91CC390")))
            using (IAutoCodeGenerator generator = factory.CreateCodeGenerator((_3S.ElreVia.Core.Objects.IObject)LinkDevice("D1")))
            {
                Assert.True(generator.Initialize(LinkDevice("D1").MetaObject.ObjectGuid));
                // As the AutoCode manager (018) does: the objects the generator needs first, then their entries.
                Assert.Equal(new[] { "IN", "OUT" }, generator.RequiredObjects.OfType<IRequiredCodeObject>().Select(o => o.Name).OrderBy(n => n).ToArray());
                var entries = generator.GetParameterAccessEntries().Values.Select(e => e.Count()).OrderBy(c => c).ToArray();
                Assert.Equal(new[] { 2, 3 }, entries);
            }
        }

        /// <summary>A link device's SML file goes to its drive, which runs it and answers in its status file; a
        /// drive with firmware older than the device's minimum gets none. The script driver then reads the
        /// drive's links online.</summary>
        [Fact]
        public void TheSmlFileGoesToTheDriveAndItsStatusFileIsRead()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Data("network.xml"));
            try
            {
                const string Settings = "FenveZa.OfflineCyclicData.Files.SmlFileSettings", Manager = "4F818AD7-35F2-4895-A166-FDD36EFFE943";
                string output = HostFixture.RunProgram(ProgramProject() + " + generate-code PLC/App"
                    + $" + call $s={Settings} new /ecmp/cyclic/config.sml 0 5000 + call $t={Settings} new /ecmp/cyclic/status.sml 10 1000"
                    + $" + call {Manager} CreateHandler D1/RT + call $h=- get_IsStatusFileUploaded + call $h DownloadToDevice $s + call $h GetStatusFileDownloadResult $t"
                    + $" + call {Manager} CreateHandler D2/RT + call - DownloadToDevice $s + messages + run-script \"{Data("online.py")}\"", out int exitCode);
                Assert.Equal(0, exitCode);
                string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
                Assert.Equal(new[] { "Ok", "PROCESSING_SUCCESS", "FirmwareTooOld" }, lines.Where(l => l == "Ok" || l == "PROCESSING_SUCCESS" || l == "FirmwareTooOld").ToArray());
                Assert.Contains("Information: Device configuration: all parameters written.", lines);
                // The script driver's online queries answer from the links the SML file set up on D1: its
                // published link 5 is transmitted, so its mappings and its link monitor find it.
                Assert.Contains("D1 online: rx 1 tx 1 ok True", lines);
                Assert.Contains("D1 link 5 mappings: 3 ok True", lines);
                Assert.Contains("D1 link 5 monitor: Ok, transport address 127.0.0.12", lines);
                Assert.Contains("D3 online: ok False", lines);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>The SML file of a link device whose coupler takes startup parameter lists holds a section of each
        /// list its description names, with the parameters the providers (026) give for the coupler's connector.</summary>
        [Fact]
        public void TheSmlFileOfACouplerHoldsItsStartupParameters()
        {
            string output = HostFixture.RunProgram("call FenveZa.OfflineCyclicData.Options.OptionManager SetCreateNetworkOnNewProject false"
                + " + call FenveZa.OfflineCyclicData.Options.OptionManager SetEnhancedLogging true + new-project Startup"
                + $" + import-device-description - \"{Data("startup-coupler.devdesc.xml")}\" + add-object {Device} - C 42002 \"1060 2003\" 1.0.0.0"
                + $" + add-object {LinkDeviceFactory} C RT + call 4F818AD7-35F2-4895-A166-FDD36EFFE943 CreateHandler C/RT + call - CreateSmlByteArray null false + wait 500 + messages", out int exitCode);
            Assert.Equal(0, exitCode);
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("Information: Adding section : User Startup Parameters", lines);
            Assert.Contains("Information:      Watchdog (0x2100.0x01) : 0x01F4", lines);
            // The file (the comms stand-in's text form): "SECTION", then "WRITE 0x2100.1=500", the watchdog's object and value.
            Assert.Contains("27 bytes: 53 45 43 54 49 4F 4E 0A 57 52 49 54 45 20 30 78 32 31 30 30 2E 31 3D 35 30 30 0A", lines);
        }

        /// <summary>The download hook serves the link devices below a drive's modules that take no block mappings:
        /// downloading each drive's application writes its module's SML file to the drive, which sets up its side
        /// of the link (A publishes link 5 to B's module address, B subscribes to it).</summary>
        [Fact]
        public void DownloadingAnApplicationWritesTheSmlFileOfItsDrivesModule()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Data("module-network.xml"));
            try
            {
                const string Address = "08E5A365-A897-4653-BB01-31E3CBFF41D1";
                string words = "call FenveZa.OfflineCyclicData.Options.OptionManager SetCreateNetworkOnNewProject false + new-project Modules"
                    + $" + import-device-description - \"{Data("module-drive.devdesc.xml")}\" + import-device-description - \"{Data("module-rt.devdesc.xml")}\" + add-object {NetworkFactory} - Network";
                foreach (var (drive, n) in new[] { ("A", 1), ("B", 2) })
                    words += $" + add-object {Device} - {drive} 4096 \"1060 0314\" 1.0.0.0 + add-object {Device} {drive} Eth 42001 \"1060 0003\" 1.0.0.0 + add-object {LinkDeviceFactory} {drive}/Eth RT"
                        + $" + call $d{n}={Address} SetAddress 127.0.0.3{n} + call /{drive} get_CommunicationSettings + call - set_Address $d{n}"
                        + $" + call $m{n}={Address} SetAddress 127.0.0.4{n} + call /{drive}/Eth get_CommunicationSettings + call - set_Address $m{n}";
                // The drives' memory (of their type), as 016's memory check asks before a download.
                words += " + target-setting A 'memory-layout\\areas\\area_0\\flags' \"Data, Code\" + target-setting A 'memory-layout\\areas\\area_0\\size' 65536";
                words += $" + run-script \"{Data("module-links.py")}\" + generate-code \"A/Plc Logic/Application\" + call $p=FenveZa.CommsServer.Protocol EthernetProtocol";
                foreach (var (drive, n) in new[] { ("A", 1), ("B", 2) })
                    words += $" + compile CC6D601F-AB32-4991-AC54-1EE1B3E1C871 \"{Path.Combine(Path.GetDirectoryName(Data("")), "ApplicationsProgrammingData", "clock.st")}\" \"{drive}/Plc Logic/Application\""
                        + $" + download \"{drive}/Plc Logic/Application\" + call $a{n}=FenveZa.CommsServer.CommsAddress CreateIPAddress 127.0.0.3{n}"
                        + $" + call $s{n}=FenveZa.CommsServer.StandInDrive Find $p $a{n} + call $s{n} get_CyclicLinks";
                string output = HostFixture.RunProgram(words + " + messages", out int exitCode);
                Assert.Equal(0, exitCode);
                string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
                Assert.Contains("5 1: CREATE 5 1 127.0.0.42 10000", lines);
                Assert.Contains("5 0: CREATE 5 0 127.0.0.42 10000", lines);
                Assert.Equal(2, lines.Count(l => l == "Information: Device configuration: all parameters written."));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }
    }
}

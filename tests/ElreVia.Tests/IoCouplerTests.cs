using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.OfflineCyclicData.StartupParameters;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The real-time Ethernet I/O coupler family (026) as the host joins it: a coupler with an analog
    /// input and a digital output module (IoCouplerData).</summary>
    [Collection("Host")]
    public class IoCouplerTests
    {
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static T[] All<T>() => ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(T).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance<T>(g)).Where(i => i.GetType().Namespace.StartsWith("FenveZa.BririNia")).ToArray();

        private static IDeviceObject Dev(string path) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        private static IConnector Connector(string path) => Dev(path).Connectors.Cast<IConnector>().First();

        private static void Project()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Coupler");
            foreach (string file in new[] { "coupler", "analog-input", "digital-output" })
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(IoCouplerTests).Assembly.Location), "IoCouplerData", file + ".devdesc.xml"));
            Run("add-object", Device, "-", "Coupler", "42002", "0300 0001", "1.0.0.0");
            Run("add-object", Device, "Coupler", "In", "42007", "0300 0108", "1.0.0.0");
            Run("add-object", Device, "Coupler", "Out", "42007", "0300 0210", "1.0.0.0");
        }

        /// <summary>The device catalogue finds both categories; the couplers' category nests under the
        /// RTMoE category, as the devices' does.</summary>
        [Fact]
        public void TheCategoriesNestTheCouplersUnderTheRtmoeCategory()
        {
            IDeviceCategory[] categories = All<IDeviceCategory>();
            Assert.Equal(new[] { 42000, 42002 }, categories.Select(c => c.Category).OrderBy(c => c));
            IDeviceCategory couplers = categories.Single(c => c.Category == 42002);
            Assert.Equal("RTMoE IO Couplers", couplers.Name);
            Assert.Equal(DeviceCategoryGuids.Mcs.RTMoECategory, couplers.ParentDeviceCategory);
            Assert.Equal(couplers.ParentDeviceCategory, categories.Single(c => c.Category == 42000).ParentDeviceCategory);
        }

        /// <summary>Found in the plug-in cache by section, the providers give the coupler's startup parameters:
        /// each module's expected type and the first empty of the coupler's four slots, each module's configuration data and the user's CAN objects, the
        /// device's name in place of $(devicename); a plain parameter in the user range is reported, not listed.</summary>
        [Fact]
        public void TheStartupParameterProvidersListTheCouplersParameters()
        {
            Project();
            Dictionary<string, IStartupParameterProvider> providers = All<IStartupParameterProvider>().ToDictionary(p => p.ParameterSection);
            string List(string section) => string.Join("; ", providers[section].GetParameters(Connector("Coupler")).Keys
                .Cast<ICanStartupParameter>().Select(p => $"{p.Title} {p.Index:X}/{p.SubIndex} {p.Value.AsString}"));

            Assert.Equal("Module 1 (Expected type) 2021/1 0x00001A; Module 2 (Expected type) 2021/2 0x00001A; Module 3 (First Empty) 2021/3 0x0000", List("Coupler Startup Parameters"));
            Assert.Equal("In Configuration 2200/1 [0x01,0x02,0x03,0x04]; Out Configuration 2200/2 [0x01,0x02,0x03,0x04]", List("Module Configuration Data"));
            Assert.Equal("Watchdog 2100/1 0x01F4; Name 2101/2 Coupler", List("User Startup Parameters"));
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(null), m => m.Text == "The constructor is for CT Startup CAN Objects only");
        }

        /// <summary>A module whose configuration array counts from one ([1..4]) lists as many bytes as the array holds.</summary>
        [Fact]
        public void AConfigurationArrayCountedFromOneKeepsItsLength()
        {
            Project();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".devdesc.xml");
            File.WriteAllText(file, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(IoCouplerTests).Assembly.Location), "IoCouplerData", "analog-input.devdesc.xml"))
                .Replace("[0..3]", "[1..4]").Replace("0300 0108", "0300 0109"));
            Run("import-device-description", "-", file);
            File.Delete(file);
            Run("add-object", Device, "Coupler", "In2", "42007", "0300 0109", "1.0.0.0");
            IStartupParameterProvider provider = All<IStartupParameterProvider>().Single(p => p.ParameterSection == "Module Configuration Data");
            Assert.Equal("[0x01,0x02,0x03,0x04]", provider.GetParameters(Connector("Coupler")).Keys.Single(p => p.Title == "In2 Configuration").Value.AsString);
        }

        /// <summary>Each module's connector gets the configuration editor of the page it allows, with score 200;
        /// the coupler's connector, which is no slave of a module, gets none.</summary>
        [Fact]
        public void TheModuleEditorFactoriesMatchTheAllowedPage()
        {
            Project();
            IConnectorEditorFactory[] factories = All<IConnectorEditorFactory>();
            string Match(string path) => string.Join(", ", factories.Where(f => f.GetMatch(Dev(path), Connector(path)) == 200).Select(f => f.GetType().Name));
            Assert.Equal("AnalogInputConfigEditorFactory", Match("Coupler/In"));
            Assert.Equal("DigitalOutputConfigEditorFactory", Match("Coupler/Out"));
            Assert.Equal("", Match("Coupler"));
            Assert.All(factories, f => Assert.Equal(-1, f.GetMatch(Dev("Coupler"), Connector("Coupler"))));
        }

        /// <summary>A module configuration page saves its choices (a byte each, channel by channel) into the module's
        /// configuration data, parameter 10000, through the device editor's frame, as many as its array holds; the RT
        /// coupler's SML file sends them at start-up, and the coupler takes them.</summary>
        [Fact]
        public void TheModulePagesChoicesReachTheModuleAtStartup()
        {
            string folder = Path.Combine(Path.GetTempPath(), "module-configuration"), data = Path.Combine(Path.GetDirectoryName(typeof(IoCouplerTests).Assembly.Location), "IoCouplerData");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "coupler.devdesc.xml"), File.ReadAllText(OfflineCyclicEngineTests.Data("startup-coupler.devdesc.xml")).Replace("User Startup Parameters", "Module Configuration Data"));
            File.WriteAllText(Path.Combine(folder, "network.xml"), "<Network><Device Address=\"127.0.0.21\" Name=\"C\" Kind=\"Drive\" Version=\"FW=V01.02.00\" Capacity=\"65536\"><Parameter Slot=\"-1\" Menu=\"8704\" Number=\"1\" Value=\"0\" /></Device></Network>");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "network.xml"));
            try
            {
                const string Settings = "FenveZa.OfflineCyclicData.Files.SmlFileSettings";
                string output = HostFixture.RunProgram($"new-project P + import-device-description - \"{folder}/coupler.devdesc.xml\" + import-device-description - \"{data}/analog-input.devdesc.xml\""
                    + $" + add-object {Device} - C 42002 \"1060 2003\" 1.0.0.0 + add-object {Device} C In 42007 \"0300 0108\" 1.0.0.0 + add-object CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54 C RT"
                    + " + call $h=HostRunner.Program Project + call $f=_3S.ElreVia.Host.ConnectorEditorFrame new $h C/In + call $c=$f GetConnector 1 true"
                    + " + call 146D7C52-6E57-47F4-A8FB-1AE4395A6A38 SetChannelSettings $c 1,3,0,1,1 + call $f Save"
                    + " + call $a=08E5A365-A897-4653-BB01-31E3CBFF41D1 SetAddress 127.0.0.21 + call /C get_CommunicationSettings + call - set_Address $a"
                    + $" + call $s={Settings} new /ecmp/cyclic/config.sml 0 5000 + call $t={Settings} new /ecmp/cyclic/status.sml 10 1000"
                    + " + call 4F818AD7-35F2-4895-A166-FDD36EFFE943 CreateHandler C/RT + call $x=- CreateSmlByteArray null false + call $x DownloadToDevice $s + call $x GetStatusFileDownloadResult $t", out int exitCode);
                Assert.Equal(0, exitCode);
                string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
                string sml = Encoding.UTF8.GetString(lines.First(l => l.Contains(" bytes: ")).Split(':')[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(b => Convert.ToByte(b, 16)).ToArray());
                Assert.Equal("SECTION\nWRITE 0x2200.1=[0x01,0x03,0x00,0x01]\n", sml);
                Assert.Contains("PROCESSING_SUCCESS", lines);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }
    }
}

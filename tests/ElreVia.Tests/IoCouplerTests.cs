using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    }
}

using System;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.OfflineCyclicData.StartupParameters;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The real-time Ethernet I/O coupler family (026) as the host joins it.</summary>
    [Collection("Host")]
    public class IoCouplerTests
    {
        private static T[] All<T>() => ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(T).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance<T>(g)).Where(i => i.GetType().Namespace.StartsWith("FenveZa.BririNia")).ToArray();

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

        /// <summary>The plug-in cache serves the three startup-parameter providers by section, each with its
        /// id range; a connector without the startup-parameter interface gets no parameters.</summary>
        [Fact]
        public void TheStartupParameterProvidersServeOnlyTheirInterface()
        {
            IStartupParameterProvider[] providers = All<IStartupParameterProvider>();
            Assert.Equal(new[] { "Coupler Startup Parameters:10000", "Module Configuration Data:10000", "User Startup Parameters:20000" },
                providers.Select(p => $"{p.ParameterSection}:{p.FirstId}").OrderBy(s => s));
            var connector = new DeviceConnector(42007, ConnectorRole.Child, 0, "FenveZa.IoModule", 0);
            Assert.All(providers, p => Assert.Empty(p.GetParameters(connector)));
        }

        /// <summary>The four module configuration editor factories decline a connector that names no allowed pages.</summary>
        [Fact]
        public void TheModuleEditorFactoriesDeclineAConnectorWithoutPages()
        {
            IConnectorEditorFactory[] factories = All<IConnectorEditorFactory>();
            Assert.Equal(4, factories.Length);
            var connector = new DeviceConnector(42007, ConnectorRole.Child, 0, "FenveZa.IoModule", 0);
            Assert.All(factories, f => Assert.Equal(-1, f.GetMatch(null, connector)));
        }
    }
}

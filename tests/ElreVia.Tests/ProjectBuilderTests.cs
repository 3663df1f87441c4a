using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.TextDocument;
using _3S.ElreVia.VarDeclObject;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.NetworkScanner;
using FenveZa.MachineControlStudio.ProjectBuilder;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The project builder (046) and the project wizards (047), as the host joins them.</summary>
    [Collection("Host")]
    public class ProjectBuilderTests : IDisposable
    {
        // File / New runs in the main window (which it creates); the other tests start without one.
        private readonly _3S.ElreVia.Core.Views.IFrame _frame = SystemInstances.Engine.Frame;

        public void Dispose() => SystemInstances.Engine.Frame = _frame;

        private static readonly Guid Builder = new Guid("{37A21D3E-E33A-420B-BD1A-1AE7702D61ED}");
        private static readonly Guid EntryFactory = new Guid("{9C1AD8B4-E020-4BB3-ADE1-D88E4CE5FA81}");
        private static readonly Guid ResolverManager = new Guid("{F965B8B5-97AC-4E64-89D4-5AFC84C300DD}");
        private static readonly Guid StFactory = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");
        private const string FileNew = "142063FF-039A-46ff-AFD8-16C0C4AFAACD", CouplerWizard = "{36FB0B98-1B3C-48FD-BA22-D223BB9B3BFC}";

        private static string Data(string folder, string file) => Path.Combine(Path.GetDirectoryName(typeof(ProjectBuilderTests).Assembly.Location), folder, file);

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static IProjectBuilder NewBuilder()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            var builder = ComponentManager.Singleton.CreateInstance<IProjectBuilder>(Builder);
            Assert.True(builder.Create("Built", Path.GetTempPath()));
            return builder;
        }

        private static T Obj<T>(string path) => (T)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        /// <summary>A drive user program's drive gets its application, task configuration, a task and the POU it
        /// calls (in the language of the factory); a builder holds one project; a device without PLC logic gets
        /// nothing, and fails unless that is allowed.</summary>
        [Fact]
        public void TheBuilderAddsADeviceWithItsApplicationAndTasks()
        {
            Run("import-device-description", "-", Data("ApplicationsProgrammingData", "drive.devdesc.xml"));
            IProjectBuilder builder = NewBuilder();
            Assert.False(builder.Create("Again", Path.GetTempPath()));
            var factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(StFactory);
            var tasks = new List<Tuple<string, IecTimeInterval, KindOfTask>> { Tuple.Create("Main", (IecTimeInterval)null, KindOfTask.Cyclic) };

            Guid drive = builder.AddTarget(new DeviceIdentification(4096, "1060 0205", "1.0.0.0"), "Drive");
            builder.AddDefaultObjectsToTarget(drive, tasks, factory, false);
            Assert.Single(Obj<ITaskObject>("Drive/Plc Logic/Application/TaskConfiguration/Main").POUs);
            Assert.StartsWith("PROGRAM Main", ((ITextVarDeclObject)Obj<IPOUObject>("Drive/Plc Logic/Application/Main").Interface).TextDocument.Text);

            Guid generic = builder.AddTarget(new DeviceIdentification(4096, "1060 0040", "1.0.0.0"), "Generic");
            Assert.Equal("There was a problem creating the PLC Logic object.", Assert.Throws<Exception>(() => builder.AddDefaultObjectsToTarget(generic, tasks, factory, false)).Message);
            builder.AddDefaultObjectsToTarget(generic, tasks, factory, true);
            Assert.Empty(HostRunner.Program.Find("Generic").SubObjectGuids);
        }

        /// <summary>An applications module's task from a definition calls the new POU by the name the POU is added
        /// under (the definition's internal name).</summary>
        [Fact]
        public void AnApplicationsModuleTaskCallsItsNewPouByItsName()
        {
            Run("import-device-description", "-", Data("ApplicationsProgrammingData", "module.devdesc.xml"));
            IProjectBuilder builder = NewBuilder();
            Guid module = builder.AddTarget(new DeviceIdentification(4096, "1060 0320", "1.0.0.0"), "Module");
            var definition = new FenveZa.Elrevia.Plugins.ApplicationsProgramming.CTTaskDefinition { InternalName = "MainTask", DefaultName = "Main", Priority = "1" };
            var tasks = new Dictionary<FenveZa.Elrevia.Plugins.ApplicationsProgramming.ICTTaskDefinition, IecTimeInterval> { { definition, null } };
            builder.AddDefaultObjectsToTarget(module, tasks, ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(StFactory), false);
            Assert.Equal("MainTask", Assert.Single(Obj<ITaskObject>("Module/Plc Logic/Application/TaskConfiguration/MainTask").POUs).Name);
            Assert.IsAssignableFrom<IPOUObject>(Obj<object>("Module/Plc Logic/Application/MainTask"));
        }

        /// <summary>An entry names the newest installed description of its type and id, and a valid object name;
        /// the builder adds its device below the parent given.</summary>
        [Fact]
        public void AnEntryAddsTheNewestDescriptionOfItsDevice()
        {
            IProjectBuilder builder = NewBuilder();
            var entries = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionEntryFactory>(EntryFactory);
            IDeviceDescriptionEntry entry = entries.CreateDeviceDescriptionEntry(4096, "1060 0040", "Drive one");
            Assert.Equal("Driveone", entry.InstanceName);

            Guid drive = builder.AddDevice(entry, Guid.Empty);
            Assert.Equal(entry.DeviceDescription.DeviceIdentification.Version, Obj<IDeviceObject>("Driveone").DeviceIdentification.Version);
            builder.AddDevice(entries.CreateDeviceDescriptionEntry(68, "0200 0007", "Slice"), drive);
            Assert.Equal("IO slice", Obj<IDeviceObject>("Driveone/Slice").DeviceInfo.Name);
            Assert.Null(entries.CreateDeviceDescriptionEntry(4096, "1060 9999", "None").DeviceDescription);
        }

        /// <summary>A project coupler against the coupler scanned (NetworkScannerData/network.xml): a module
        /// the repository describes is added, one it does not is out of scope, so the whole cannot resolve;
        /// resolving adds the described module below the coupler.</summary>
        [Fact]
        public void TheCouplerResolverAddsTheModulesFoundOnline()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Data("NetworkScannerData", "network.xml"));
            try
            {
                IProjectBuilder builder = NewBuilder();
                builder.AddTarget(new DeviceIdentification(4096, "1060 0040", "1.0.0.0"), "Coupler");
                var scanned = ComponentManager.Singleton.CreateInstance<INetworkCoupler>(new Guid("{33DABE92-6D7C-4277-B3EA-54A424350E45}"));
                scanned.PopulateCoupler(42007, 68, FenveZa.CommsServer.Protocol.EthernetProtocol(), FenveZa.CommsServer.CommsAddress.CreateIPAddress("127.0.0.2"));

                ICouplerDeviceResolver resolver = ComponentManager.Singleton.CreateInstance<IDeviceResolverManager>(ResolverManager).GetCouplerResolver(Obj<IDeviceObject>("Coupler"), scanned);
                Assert.Equal(new[] { ProjectResolutionAction.Add_unknown_device, ProjectResolutionAction.Out_of_Scope }, resolver.ModuleResolvers.Select(r => r.ProjectResolutionAction).ToArray());
                Assert.False(resolver.CanResolve());
                Assert.True(resolver.Resolve());
                Assert.Equal("IO slice", Obj<IDeviceObject>("Coupler/IO slice").DeviceInfo.Name);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>A project from a network scan (NetworkScannerData/network.xml) takes only the devices selected
        /// in the scan: with none selected it stays empty; the selected coupler, which reports only its description
        /// id (DDF=1060 2004), is added as the IO-210 BC with the module the repository describes; the selected
        /// gateway, whose description is not installed, is skipped.</summary>
        [Fact]
        public void APopulationFromAScanTakesOnlyTheSelectedDevices()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Data("NetworkScannerData", "network.xml"));
            try
            {
                IProjectBuilder builder = NewBuilder();
                IList<FenveZa.Comms.Discovery.INetworkScanDevice> found = FenveZa.Comms.Discovery.DiscoveryManager.DiscoveryService.Discover(FenveZa.Comms.Discovery.DiscoverySettings.LoadDefaults(null));
                Assert.Equal(3, found.Count);
                builder.PopulateFromNetworkScan(found, ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(StFactory));
                Assert.Empty(SystemInstances.ObjectMgr.GetAllObjects(builder.Project.Handle));
                found[0].IsSelected = found[1].IsSelected = true;
                builder.PopulateFromNetworkScan(found, ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(StFactory));
                Assert.Equal("IO-210 BC", Obj<IDeviceObject>("Coupler").DeviceInfo.Name);
                Assert.Equal("IO slice", Obj<IDeviceObject>("Coupler/IO slice").DeviceInfo.Name);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>File / New with a template that names the I/O coupler wizard: a project of the coupler; a
        /// project file that is there already (overwrite: no) gives none.</summary>
        [Fact]
        public void TheCouplerWizardBuildsTheNewProject()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ProjectBuilderTests");
            Directory.CreateDirectory(folder);
            string template = Path.Combine(folder, "coupler.template");
            File.WriteAllText(template, "<ProjectTemplate><Wizard>" + CouplerWizard + "</Wizard></ProjectTemplate>");

            Run("run-command", FileNew, template, "Line", folder);
            Assert.Equal("IO-210 BC", Obj<IDeviceObject>("IO_210_BC").DeviceInfo.Name);

            File.WriteAllText(Path.Combine(folder, "Taken"), string.Empty);
            Run("run-command", FileNew, template, "Taken", folder);
            Assert.Null(SystemInstances.Engine.Projects.PrimaryProject);
        }
    }
}

/*
 * Tests the resource monitoring providers the factory gives for a controller: task load per
 * application, memory usage per area, and storage usage. Controller builds a device, application,
 * task configuration and tasks directly through the object manager, all in one primary project
 * shared across tests. Compile writes Structured Text to a temp file and builds it for an
 * application with the ColdFire back end. Memory results follow the target settings of the device
 * type id. Storage capacities a device reported are kept per device guid by
 * MonitoringPropertyManager until clean-all drops them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.MonitoringProviders;
using FenveZa.MachineControlStudio.MonitoringProviders.Generic;
using FenveZa.MachineControlStudio.MonitoringProviders.RTE;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Parts 040/041: the resource monitoring providers, created through the factory the monitor views use.</summary>
    [Collection("Host")]
    public class MonitoringProvidersTests
    {
        /// <summary>
        /// The back end compile passes as its first argument.
        /// </summary>
        private static readonly Guid ColdFire = new Guid("{D606AFCB-1826-4FE0-B6D4-B9E285176C8D}");
        /// <summary>
        /// The component guid of the storage provider, created directly in the offline storage
        /// test.
        /// </summary>
        private static readonly Guid NgaStorage = new Guid("{19C96ABB-4879-434F-8A3E-33064C3783C2}");

        /// <summary>
        /// A DINT a, an INT b, and a flag at the located address %MB8. Only a and b count toward
        /// the application's Variables, which gives 4 + 2 = 6 bytes.
        /// </summary>
        private const string Program = "PROGRAM PLC_PRG\nVAR a : DINT; b : INT; flag AT %MB8 : BOOL; END_VAR\na := a + 1;\nb := 2;\nflag := a > 10;\nEND_PROGRAM";

        /// <summary>
        /// A new factory instance on every access.
        /// </summary>
        private static IMonitoringProviderFactory Factory => ComponentManager.Singleton.CreateInstance<IMonitoringProviderFactory>(ObjectGuids.Mcs.ResourceMonitorFactory);

        /// <summary>In the primary project: a controller of the type (memory layouts in bin/TargetSettings.txt) › App › TaskConfiguration › the tasks.</summary>
        private static (int h, Guid plc, Guid app, string path) Controller(string id, params string[] tasks)
        {
            // A project is only created when none is open, so controllers pile up in one project
            // across tests. The random name keeps their paths apart.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                HostRunner.Program.Run("new-project", "Monitoring");
            IObjectManager om = SystemInstances.ObjectMgr;
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            string name = "PLC" + Guid.NewGuid().ToString("N");
            // A root device of type 4096 with the given id and version "1.0", added at index -1.
            Guid plc = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(4096, id, "1.0"), name, -1);
            Guid app = om.AddObject(h, plc, Guid.NewGuid(), new ApplicationObject(), "App", -1);
            Guid config = om.AddObject(h, app, Guid.NewGuid(), new TaskConfigObject(), "TaskConfiguration", -1);
            foreach (string task in tasks)
                om.AddObject(h, config, Guid.NewGuid(), new TaskObject(), task, -1);
            // The handle and guids are for object manager and factory calls; the path "name/App"
            // is for the verbs.
            return (h, plc, app, name + "/App");
        }

        /// <summary>The build compiles the POU for the application (with the ColdFire back end).</summary>
        private static void Compile(string application, string text = Program)
        {
            // One fixed temp file, overwritten on every compile.
            string file = Path.Combine(Path.GetTempPath(), "monitoring_plc_prg.st");
            File.WriteAllText(file, text);
            Assert.True(HostRunner.Program.Run("compile", ColdFire.ToString(), file, application));
        }

        /// <summary>
        /// Single throws if the task or the metric is missing, and the metric's value is read
        /// through its Value.
        /// </summary>
        private static double Metric(IApplicationMonitoringProvider provider, string task, string metric) =>
            provider.Tasks.Single(t => t.Name == task).Metrics.Single(m => m.Key.Name == metric).Value.Value;

        [Fact]
        public void TheFactoryGivesAControllersRuntimeProvidersAndNullForNoApplication()
        {
            // A controller of type "1000 0010" with one task.
            var c = Controller("1000 0010", "MainTask");
            using (IApplicationMonitoringProvider tasks = Factory.CreateApplicationMonitoringProvider(c.plc, c.app, true))
            using (IMemoryMonitoringProvider memory = Factory.CreateMemoryMonitoringProvider(c.plc, true))
            {
                // Without a resource monitor named by the device description, the plain runtime's providers.
                Assert.IsType<RteApplicationMonitoringProvider>(tasks);
                Assert.IsType<RteMemoryMonitoringProvider>(memory);
            }
            // Storage is monitored on NGA devices only; an empty application id fails to initialise.
            Assert.Null(Factory.CreateStorageMonitoringProvider(c.plc));
            // With an empty application guid the provider fails to initialise, and the factory
            // returns null instead.
            Assert.Null(Factory.CreateApplicationMonitoringProvider(c.plc, Guid.Empty, true));
        }

        [Fact]
        public void TaskLoadFollowsTheTaskInformationOfTheLoggedInApplication()
        {
            var c = Controller("1000 0010", "MainTask", "Fast");
            using (IApplicationMonitoringProvider provider = Factory.CreateApplicationMonitoringProvider(c.plc, c.app, true))
            {
                // The tasks are listed in the order they were added.
                Assert.Equal(new[] { "MainTask", "Fast" }, provider.Tasks.Select(t => t.Name));
                Assert.Equal("Offline", provider.StatusString);
                // Reset reports false while offline.
                Assert.False(provider.Reset(null));
                var changed = new List<string>();
                provider.TaskChanged += (s, e) => changed.Add(e.TaskDetails.Name);

                HostRunner.Program.Run("login", c.path);
                Assert.Equal("Running", provider.StatusString);
                // Writing the Fast task's cycle count raises TaskChanged for Fast only, and the
                // metric reads the 42 written.
                HostRunner.Program.Run("write-variable", c.path, "__Fast.dwCycleCount", "42");
                Assert.Equal(new[] { "Fast" }, changed);
                Assert.Equal(42, Metric(provider, "Fast", "dwCycleCount"));
                // Online, Reset succeeds and sets the counter back to 0.
                Assert.True(provider.Reset(null));
                Assert.Equal(0, Metric(provider, "Fast", "dwCycleCount"));

                HostRunner.Program.Run("logout", c.path);
                Assert.Equal("Offline", provider.StatusString);
                // The task object is removed by its provider Id after logout, and the list follows
                // without a new provider.
                SystemInstances.ObjectMgr.RemoveObject(c.h, provider.Tasks.Single(t => t.Name == "Fast").Id);
                Assert.Equal(new[] { "MainTask" }, provider.Tasks.Select(t => t.Name));
            }
        }

        [Fact]
        public void MemoryUsageIsWhatTheBuildPlacedInTheDeviceTypesAreas()
        {
            var big = Controller("1000 0010");
            var small = Controller("1000 0011");
            // Only the "1000 0010" controller is compiled before its provider is created; the
            // small one is compiled later, while its provider watches.
            Compile(big.path);
            using (IMemoryMonitoringProvider memory = Factory.CreateMemoryMonitoringProvider(big.plc, true))
            {
                // This type's layout has three areas, listed in this order.
                Assert.Equal(new[] { "Program + Data", "Retain", "Persist" }, memory.GetAllMemoryAreas().Values);
                Assert.Equal(DataSegmentFlags.Data | DataSegmentFlags.Code, memory.GetMemoryAreaType(0));
                // Area 0 holds 65536 bytes with pack mode 4.
                Assert.Equal((65536, 4), (memory.GetCapacity(0), memory.PackMode));
                var context = (ICompileContext13)SystemInstances.LanguageModelMgr.GetCompileContext(big.app);
                // The single compiled POU's code size is what area 0 lists as App's Code.
                int code = ((ICompiledPOU4)context.GetAllCompiledPOUsEx().Single()).CompiledCode.CodeSize;
                Assert.Equal(code, memory.GetItemizedUsage(0)["App"]["Code"]);
                // The program's a and b, once.
                Assert.Equal(6, memory.GetItemizedUsage(0)["App"]["Variables"]);
                // The total for an area is the sum of its itemised entries.
                Assert.Equal(memory.GetItemizedUsage(0)["App"].Values.Sum(), memory.GetTotalUsage(0));
            }
            using (IMemoryMonitoringProvider memory = Factory.CreateMemoryMonitoringProvider(small.plc, true))
            {
                int updates = 0;
                memory.MemoryAreaUpdated += (s, e) => updates++;
                // Before any build there are no areas, and the total reads -1.
                Assert.Empty(memory.GetAllMemoryAreas());
                Assert.Equal(-1, memory.GetTotalUsage(0));
                Compile(small.path);
                // One compile raises MemoryAreaUpdated once.
                Assert.Equal(1, updates);
                // The small type has a single area. With no largest size and no pack mode set, the
                // capacity is the area's own 16384 and the pack mode is 8.
                Assert.Equal(new[] { "Program + Data" }, memory.GetAllMemoryAreas().Values);
                // No largest size set: the area's own size; no pack mode set: 8.
                Assert.Equal((16384, 8), (memory.GetCapacity(0), memory.PackMode));
            }
        }

        [Fact]
        public void TwoProgramsOfOneApplicationEachHaveTheirOwnData()
        {
            var c = Controller("1000 0010");
            // Two compiles into one application: the second adds its program rather than replacing
            // the first.
            Compile(c.path, "PROGRAM PumpCtl\nVAR dFlow : DINT; nPump : INT; END_VAR\ndFlow := dFlow + nPump;\nEND_PROGRAM");
            Compile(c.path, "PROGRAM ValveCtl\nVAR nValve : INT; bOpen : BOOL; END_VAR\nbOpen := nValve > 3;\nEND_PROGRAM");
            // DINT 4 + INT 2 from PumpCtl, INT 2 + BOOL 1 from ValveCtl: 9 bytes of Variables in
            // all.
            using (IMemoryMonitoringProvider memory = Factory.CreateMemoryMonitoringProvider(c.plc, true))
                Assert.Equal(4 + 2 + 2 + 1, memory.GetItemizedUsage(0)["App"]["Variables"]);
        }

        [Fact]
        public void ADriveProgramsClockTaskHasItsLoadAndItsBuildFillsTheOneAreaOfItsMemory()
        {
            // A drive user program (part 016's description and factories) with its clock task; the drive's memory is one area.
            string data = Path.Combine(Path.GetDirectoryName(typeof(MonitoringProvidersTests).Assembly.Location), "ApplicationsProgrammingData");
            // The drive's application path, below its Plc Logic.
            const string app = "Drive/Plc Logic/Application";
            // The open project is closed so that new-project starts clean. Later Controller calls
            // then work in this drive's project.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            // Each verb must succeed: the project and the drive, two tasks, the settings that give
            // area 0 Data and Code flags and 65536 bytes, and the compile of clock.st with its own
            // back end.
            foreach (string[] verb in new[]
            {
                new[] { "new-project", "DriveMonitoring" }, new[] { "import-device-description", "-", Path.Combine(data, "drive.devdesc.xml") },
                new[] { "add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0205", "1.0.0.0" },
                new[] { "add-object", "22D01865-843E-472E-9021-00B99C576FA4", app + "/TaskConfiguration", "Clock" },
                new[] { "add-object", "22D01865-843E-472E-9021-00B99C576FA4", app + "/TaskConfiguration", "Background" },
                new[] { "target-setting", "Drive", "memory-layout\\areas\\area_0\\flags", "Data, Code" },
                new[] { "target-setting", "Drive", "memory-layout\\areas\\area_0\\size", "65536" },
                new[] { "target-setting", "Drive", "memory-layout\\areas\\area_0\\maximal-area-size", "65536" },
                new[] { "compile", "CC6D601F-AB32-4991-AC54-1EE1B3E1C871", Path.Combine(data, "clock.st"), app },
            })
                Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));
            Guid drive = HostRunner.Program.Find("Drive").ObjectGuid, application = HostRunner.Program.Find(app).ObjectGuid;
            using (IApplicationMonitoringProvider tasks = Factory.CreateApplicationMonitoringProvider(drive, application, true))
            {
                // The clock task has exactly one metric, TaskTimeUsed; the background task has
                // none.
                Assert.Equal("TaskTimeUsed", tasks.Tasks.Single(t => t.Name == "Clock").Metrics.Single().Key.Name);
                Assert.Empty(tasks.Tasks.Single(t => t.Name == "Background").Metrics);
            }
            using (IMemoryMonitoringProvider memory = Factory.CreateMemoryMonitoringProvider(drive, true))
            {
                // The boot application's build refreshes the monitor.
                IObjectManager om = SystemInstances.ObjectMgr;
                // The boot application is built into a temp file and must return non-null. That
                // build is what fills the monitor's area.
                Assert.NotNull(ComponentManager.Singleton.GetSystemInstance<IDupExeCodeGenerator>().CreateBootApplication((IDeviceObject)om.GetObjectToRead(HostRunner.Program.Project, drive).Object,
                    (IApplicationObject)om.GetObjectToRead(HostRunner.Program.Project, application).Object, Path.Combine(Path.GetTempPath(), "monitoring_drive.app")));
                // The drive's memory shows one area, ROM.
                Assert.Equal(new[] { "ROM" }, memory.GetAllMemoryAreas().Values);
                // The application's POUs take up a positive amount of that area.
                Assert.True(memory.GetItemizedUsage(0)["Application"]["POUs"] > 0);
            }
        }

        /// <summary>The storage monitor as the factory creates it for NGA controllers, offline.</summary>
        [Fact]
        public void OfflineStorageIsTheApplicationsSizeWithinTheLastCapacitySeen()
        {
            var c = Controller("1000 0010");
            // Created by component guid and initialised with the device guid, without the factory;
            // it is disposed by hand at the end.
            IStorageMonitoringProvider storage = ComponentManager.Singleton.CreateInstance<IStorageMonitoringProvider>(NgaStorage);
            storage.Initialise(c.plc);
            // Before any build there is no usage.
            Assert.Empty(storage.GetUsage());
            Compile(c.path);
            StorageDeviceUsage usage = storage.GetUsage().Single();
            using (IMemoryMonitoringProvider memory = Factory.CreateMemoryMonitoringProvider(c.plc, true))
                Assert.Equal(("Application.app", (long)memory.GetTotalUsage(0)), (usage.Usage.Single().Name, usage.Usage.Single().Size));
            Assert.Equal(3932160, usage.Capacity);
            // The capacities a device reported online are kept for it.
            MonitoringPropertyManager.UpdateDeviceStorageCapacity(c.plc, new Dictionary<string, long> { { "/fs", 1000000 }, { "/sd", 24000000 } });
            Assert.Equal(25000000, storage.GetUsage().Single().Capacity);
            storage.Dispose();
        }

        [Fact]
        public void CleanAllDropsTheCapacitiesKeptForADeviceAndItsLegacyProperty()
        {
            var c = Controller("1000 0011");
            IMetaObject device = SystemInstances.ObjectMgr.GetObjectToModify(c.h, c.plc);
            // The capacity is stored as the device's legacy property, which
            // TryGetDeviceStorageCapacity finds.
            device.AddProperty(new StorageCapacityProperty { CapacityByStorageVolumeName = new Dictionary<string, long> { { "/fs", 5000 } } });
            SystemInstances.ObjectMgr.SetObject(device, true, null);
            Assert.True(MonitoringPropertyManager.TryGetDeviceStorageCapacity(c.plc, out Dictionary<string, long> capacities));
            Assert.Equal(5000, capacities["/fs"]);
            // A later update wins over the property, so 6000 is read back.
            MonitoringPropertyManager.UpdateDeviceStorageCapacity(c.plc, new Dictionary<string, long> { { "/fs", 6000 } });
            Assert.True(MonitoringPropertyManager.TryGetDeviceStorageCapacity(c.plc, out capacities));
            Assert.Equal(6000, capacities["/fs"]);

            // clean-all removes both the device's property and the capacities kept for it.
            HostRunner.Program.Run("clean-all");
            Assert.Null(SystemInstances.ObjectMgr.GetObjectToRead(c.h, c.plc).GetProperty(StorageCapacityProperty.TypeGuid));
            Assert.False(MonitoringPropertyManager.TryGetDeviceStorageCapacity(c.plc, out capacities));
        }
    }
}

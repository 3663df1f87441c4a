/*
 * Checks the Modbus TCP master's code generation. Each test builds a controller with an
 * application and task configuration, adds masters with slaves, and runs generate-code. It then
 * reads object names in the project, the POU lists of the generated tasks, and the text of
 * AutoCode objects. Told captures what clean-all reports by redirecting Console.Error while a main
 * window exists. The tests depend on order: a master added before its application has a task
 * configuration gets no generator.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.TaskConfig;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 033, the Modbus TCP master's AutoCode generator, as 018's manager picks it.</summary>
    [Collection("Host")]
    public class ModbusTCPMasterTests
    {
        /// <summary>
        /// The device factory guid. After it come the parent, the name, the type, the id and the
        /// version.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        /// <summary>
        /// The verb is the first element. A false result fails the test, while exceptions pass
        /// through.
        /// </summary>
        private static void Run(params string[] a) => Assert.True(HostRunner.Program.Run(a[0], a.Skip(1).ToArray()));

        /// <summary>
        /// Descriptions are resolved in the ModbusData folder next to the test assembly.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(ModbusTCPMasterTests).Assembly.Location), "ModbusData", file);

        /// <summary>
        /// Every object name in the project, from any level. It is used for presence checks, so
        /// equal names at different paths are not told apart.
        /// </summary>
        private static string[] Names() => SystemInstances.ObjectMgr.GetAllObjects(HostRunner.Program.Project)
            .Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(HostRunner.Program.Project, g).Name).ToArray();

        /// <summary>A new project: the controller with its application and task configuration, the descriptions installed.</summary>
        private static int Controller()
        {
            // Each test gets a new, uniquely named project. The descriptions are imported into it
            // before the PLC, the App and its task configuration "Tasks" are added.
            Run("new-project", "Modbus" + Guid.NewGuid().ToString("N"));
            foreach (string description in new[] { "plc", "master", "slave", "drive" })
                Run("import-device-description", "-", Data(description + ".devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "PLC", "4096", "1060 0100", "1.0.0.0");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run("add-object", "977AAA11-CA74-4883-9815-218B43EEE295", "PLC/App", "Tasks");
            return HostRunner.Program.Project;
        }

        /// <summary>
        /// Adds a master of type 88 under the PLC and one slave of type 89 under that master.
        /// Generated objects carry these names as prefixes, for example Modbus_Initialize and
        /// Slave_Server.
        /// </summary>
        private static void Master(string name, string slave)
        {
            Run("add-object", DeviceFactory, "PLC", name, "88", "1060 0001", "1.8.0.0");
            Run("add-object", DeviceFactory, "PLC/" + name, slave, "89", "1060 0002", "1.8.0.0");
        }

        /// <summary>
        /// Returns an empty list when no object of that name exists. A task that was removed can
        /// therefore still be asserted empty instead of making Find throw.
        /// </summary>
        private static string[] Calls(string task) => Names().Contains(task)
            ? ((ITaskObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("PLC/App/Tasks/" + task).ObjectGuid).Object).POUs.Select(p => p.Name).ToArray()
            : new string[0];

        /// <summary>
        /// The generated text of the object at the path, as its language model provider gives it.
        /// </summary>
        private static string Text(string path) =>
            ((ILanguageModelProvider)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object).GetLanguageModel();

        /// <summary>What the user is told (on the error output, by the task-dialog stand-in) while there is a main window.</summary>
        private static string Told(Action action)
        {
            var engine = SystemInstances.Engine;
            var frame = engine.Frame;
            // The message only reaches the user while a main window exists. A frame is created if
            // there is none, and the caller's frame is put back in finally.
            engine.Frame = frame ?? new _3S.ElreVia.Host.Frame();
            var error = new StringWriter();
            TextWriter old = Console.Error;
            // Everything written to the error output during the action is collected, and the old
            // writer is restored even if the action throws.
            Console.SetError(error);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(old);
                engine.Frame = frame;
            }
            return error.ToString();
        }

        [Fact]
        public void CleanAllTakesTheCallsOutOfTheTasksAndReportsOnlyAnOrderItChanges()
        {
            // The first half shows that clean-all leaves the generator's own order alone and
            // reports nothing. The second half appends PLC_PRG after the last call and shows that
            // clean-all reorders and says so.
            int project = Controller();
            Master("Modbus", "Slave");
            Run("generate-code", "PLC/App");
            // The programs at the task's start keep the order the generator asks for; the tasks are named by their internal names.
            Assert.Equal(new[] { "Modbus_ServiceData", "Modbus_ReadMappings", "Modbus_WriteMappings" }, Calls("BackgroundTask"));
            // The initialisation call goes to a separate task of its own.
            Assert.Equal(new[] { "Modbus_Initialize" }, Calls("InitialTask"));
            Assert.DoesNotContain("Task Scheduling Reordered", Told(() => Run("clean-all")));
            Assert.Equal(new[] { "Modbus_ServiceData", "Modbus_ReadMappings", "Modbus_WriteMappings" }, Calls("BackgroundTask"));

            // The user's own program after the last call: clean all puts the calls back before it, and says so.
            IMetaObject task = SystemInstances.ObjectMgr.GetObjectToModify(project, HostRunner.Program.Find("PLC/App/Tasks/BackgroundTask").ObjectGuid);
            ((ITaskObject)task.Object).POUs.Add(((ITaskObject)task.Object).CreatePOU("PLC_PRG"));
            // SetObject stores the modified task; without it the appended PLC_PRG would not be
            // seen by clean-all.
            SystemInstances.ObjectMgr.SetObject(task, true, null);
            Assert.Contains("Task Scheduling Reordered", Told(() => Run("clean-all")));
            // Only the last entry is checked: after the reorder Modbus_WriteMappings ends the list
            // again, so PLC_PRG no longer follows it.
            Assert.Equal("Modbus_WriteMappings", Calls("BackgroundTask").Last());
        }

        [Fact]
        public void TwoMastersKeepTheirOwnProgramsAndARemovedMasterTakesOnlyItsCalls()
        {
            int project = Controller();
            Master("Modbus", "Slave");
            Master("Modbus2", "Slave2");
            Run("generate-code", "PLC/App");
            // Each slave's server is set up in its own master's Initialize program, not in the
            // other's.
            Assert.Contains("Slave_Server.UnitID := 1;", Text("PLC/App/AutoCode/Modbus_Initialize"));
            Assert.Contains("Slave2_Server.UnitID := 1;", Text("PLC/App/AutoCode/Modbus2_Initialize"));
            // The initial task calls the masters in the order they were added.
            Assert.Equal(new[] { "Modbus_Initialize", "Modbus2_Initialize" }, Calls("InitialTask"));

            // The master is removed through the object manager directly, and the next
            // generate-code must then drop only its programs.
            SystemInstances.ObjectMgr.RemoveObject(project, HostRunner.Program.Find("PLC/Modbus").ObjectGuid);
            Run("generate-code", "PLC/App");
            Assert.DoesNotContain(Names(), n => n.StartsWith("Modbus_"));
            Assert.Contains("Modbus2_ServiceData", Names());
            Assert.Equal(new[] { "Modbus2_Initialize" }, Calls("InitialTask"));
            // Sorted, because this only checks which calls remain, not their order.
            Assert.Equal(new[] { "Modbus2_ReadMappings", "Modbus2_ServiceData", "Modbus2_WriteMappings" }, Calls("BackgroundTask").OrderBy(n => n));

            // No generate-code follows: the removal itself takes the last master's calls and the
            // now empty tasks. Calls returns empty whether BackgroundTask is emptied or gone.
            SystemInstances.ObjectMgr.RemoveObject(project, HostRunner.Program.Find("PLC/Modbus2").ObjectGuid);
            // The tasks that the generators made go with their last calls.
            Assert.Empty(Calls("BackgroundTask"));
            Assert.DoesNotContain("InitialTask", Names());
        }

        [Fact]
        public void RenamingASlaveWithRefactoringRenamesItsGlobalsToo()
        {
            Controller();
            Master("Modbus", "Slave");
            Run("generate-code", "PLC/App");
            var service = (RefactoringService)ComponentManager.Singleton.GetSystemInstance<IRefactoringService>();
            // Asks the refactoring service what else a rename of the slave from "Slave" to "Pump"
            // brings with it, and keeps only the variable renames.
            var renames = service.CollectDependentRefactorings(new RenameObjectOperation(HostRunner.Program.Find("PLC/Modbus/Slave").ObjectGuid, "Slave", "Pump"))
                .OfType<RenameVariableOperation>().ToList();
            // Exactly two renames in this order: the slave's own global and its server structure.
            Assert.Equal(new[] { "Slave -> Pump", "Slave_Server -> Pump_Server" }, renames.Select(r => r.OldName + " -> " + r.NewName));
            // Both renamed variables live in IoConfig_Globals.
            Assert.All(renames, r => Assert.Equal(HostRunner.Program.Find("PLC/App/AutoCode/IoConfig_Globals").ObjectGuid, r.ObjectGuid));
        }

        [Fact]
        public void ARegisterMappingUsesTheElementOfItsRegister()
        {
            int project = Controller();
            Run("add-object", DeviceFactory, "PLC", "Modbus", "88", "1060 0001", "1.8.0.0");
            Run("add-object", DeviceFactory, "PLC/Modbus", "Drive", "89", "1060 0002", "1.8.5.0");
            // Only the second register of each channel is mapped, as the slave's I/O mapping page does it.
            IMetaObject drive = SystemInstances.ObjectMgr.GetObjectToModify(project, HostRunner.Program.Find("PLC/Modbus/Drive").ObjectGuid);
            // The channels are parameters of the first connector's host parameter set.
            IParameterSet parameters = ((IDeviceObject)drive.Object).Connectors[0].HostParameterSet;
            // For each channel (id, channel address, variable): the address goes on the channel,
            // and the variable goes on its sub-element at index 1, the second register.
            foreach (var (id, address, variable) in new[] { (17825793L, "%IW0", "Torque"), (34603009L, "%QW0", "TorqueLimit") })
            {
                IParameter channel = parameters.GetParameter(id);
                channel.IoMapping.IecAddress = address;
                channel.SubElements[1].IoMapping.VariableMappings.AddMapping(variable, true);
            }
            SystemInstances.ObjectMgr.SetObject(drive, true, null);
            Run("generate-code", "PLC/App");
            // Channel 0's read buffer is a four-word array, and the mapping reads element 1 of it.
            Assert.Contains("Drive_ScanChannel0ReadValue : ARRAY [0..3] OF WORD;", Text("PLC/App/AutoCode/IoConfig_Globals"));
            Assert.Contains("Torque := Drive_ScanChannel0ReadValue[1];", Text("PLC/App/AutoCode/Modbus_ReadMappings"));
            // On the write side, element 1 of channel 1's buffer takes the mapped variable.
            Assert.Contains("Drive_ScanChannel1WriteValue[1] := TorqueLimit;", Text("PLC/App/AutoCode/Modbus_WriteMappings"));
        }

        [Fact]
        public void TheManagerPicksTheGeneratorAndItsProgramsAppearOnceTheApplicationHasATaskConfiguration()
        {
            Run("new-project", "Modbus" + Guid.NewGuid().ToString("N"));
            Run("import-device-description", "-", Data("plc.devdesc.xml"));
            Run("import-device-description", "-", Data("master.devdesc.xml"));
            Run("import-device-description", "-", Data("slave.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "PLC", "4096", "1060 0100", "1.0.0.0");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            // The mistake: the master comes before the application has a task configuration; its generator does not start.
            Run("add-object", DeviceFactory, "PLC", "Modbus", "88", "1060 0001", "1.8.0.0");
            Run("add-object", DeviceFactory, "PLC/Modbus", "Slave", "89", "1060 0002", "1.8.0.0");
            // Without a task configuration, generate-code leaves no Modbus_ object in the project.
            Run("generate-code", "PLC/App");
            Assert.DoesNotContain(Names(), n => n.StartsWith("Modbus_"));

            // Adding the task configuration does not revive the first master's generator, so a
            // second master is added and only its Modbus2_ programs are checked.
            Run("add-object", "977AAA11-CA74-4883-9815-218B43EEE295", "PLC/App", "Tasks");
            Run("add-object", DeviceFactory, "PLC", "Modbus2", "88", "1060 0001", "1.8.0.0");
            Run("add-object", DeviceFactory, "PLC/Modbus2", "Slave2", "89", "1060 0002", "1.8.0.0");
            Run("generate-code", "PLC/App");
            // The programs of the master, below the application's AutoCode folder, and the server structure of its slave.
            string[] names = Names();
            foreach (string program in new[] { "Initialize", "ServiceData", "ReadMappings", "WriteMappings" })
                Assert.Contains("Modbus2_" + program, names);
            var globals = (ILanguageModelProvider)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("PLC/App/AutoCode/IoConfig_Globals").ObjectGuid).Object;
            // The slave's server structure is declared in IoConfig_Globals.
            Assert.Contains("Slave2_Server : T_SERVER_STRUCT;", globals.GetLanguageModel());
        }
    }
}

using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 033, the Modbus TCP master's AutoCode generator, as 018's manager picks it.</summary>
    [Collection("Host")]
    public class ModbusTCPMasterTests
    {
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        private static void Run(params string[] a) => Assert.True(HostRunner.Program.Run(a[0], a.Skip(1).ToArray()));

        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(ModbusTCPMasterTests).Assembly.Location), "ModbusData", file);

        private static string[] Names() => SystemInstances.ObjectMgr.GetAllObjects(HostRunner.Program.Project)
            .Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(HostRunner.Program.Project, g).Name).ToArray();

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
            Run("generate-code", "PLC/App");
            Assert.DoesNotContain(Names(), n => n.StartsWith("Modbus_"));

            Run("add-object", "977AAA11-CA74-4883-9815-218B43EEE295", "PLC/App", "Tasks");
            Run("add-object", DeviceFactory, "PLC", "Modbus2", "88", "1060 0001", "1.8.0.0");
            Run("add-object", DeviceFactory, "PLC/Modbus2", "Slave2", "89", "1060 0002", "1.8.0.0");
            Run("generate-code", "PLC/App");
            // The programs of the master, below the application's AutoCode folder, and the server structure of its slave.
            string[] names = Names();
            foreach (string program in new[] { "Initialize", "ServiceData", "ReadMappings", "WriteMappings" })
                Assert.Contains("Modbus2_" + program, names);
            var globals = (ILanguageModelProvider)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("PLC/App/AutoCode/IoConfig_Globals").ObjectGuid).Object;
            Assert.Contains("Slave2_Server : T_SERVER_STRUCT;", globals.GetLanguageModel());
        }
    }
}

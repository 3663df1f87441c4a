/*
 * Exercises the Profibus device editor against a project built by the host runner. GSD files are
 * imported through the converter factory and installed in the device repository. Project then adds
 * a gateway, a DP master and two slaves with modules through host verbs. The tests read back
 * module parameters, the gateway's modular profile (SDO and PDO lists), slave initialisation,
 * group settings and parameter adapters. The helpers Get and Parameters resolve paths through the
 * shared HostRunner.Program, so Project must run before them. Tests in the Host collection never
 * run in parallel with each other, since they share that runner's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.EthercatModularDevice;
using _3S.ElreVia.Host;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceEditorProfibus.Groups;
using PELTELOR.ElreVia.DeviceEditorProfibus.Util;
using Xunit;

namespace ElreVia.Tests
{
    [Collection("Host")]
    public class DeviceEditorProfibusTests
    {
        /// <summary>
        /// Component ids passed to ComponentManager.CreateInstance: the first for the GSD converter
        /// factory, the second for the modular profile factory.
        /// </summary>
        private const string GsdFactory = "{BC118CC4-7273-4ba0-AD4C-07EB2B94F315}", ProfileFactory = "{06689729-B4B7-4562-8D2C-745C904BA88B}";
        /// <summary>
        /// The type id given to add-object for every device in Project; the parent path, name,
        /// type, id, version and an optional module id follow it.
        /// </summary>
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        /// <summary>
        /// Test data is looked up in a Profibus folder next to the test assembly, so the files must
        /// be copied to the output directory.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(DeviceEditorProfibusTests).Assembly.Location), "Profibus", file);

        /// <summary>
        /// Runs the GSD converter on text held in memory; stName is the file name the converter
        /// puts into its messages, as fault.gsd shows in the fault test. Callers judge the outcome
        /// by DeviceDescriptionCount and Messages, not by Import's result.
        /// </summary>
        private static IDeviceDescriptionConverter Convert(string stText, string stName)
        {
            IDeviceDescriptionConverter converter = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(new Guid(GsdFactory)).Create();
            converter.Import(new MemoryStream(Encoding.ASCII.GetBytes(stText)), stName);
            return converter;
        }

        /// <summary>
        /// Joins all converter messages with newlines so that one Assert.Contains can search them;
        /// the cast throws if the converter lacks IDeviceDescriptionConverterMessages.
        /// </summary>
        private static string Messages(IDeviceDescriptionConverter converter) => string.Join("\n", ((IDeviceDescriptionConverterMessages)converter).Messages);

        /// <summary>Gateway / Master / Station1 (modules DI, AI, Counter of modular.gsd), Valves (DO of compact.gsd), as the host runner builds it.</summary>
        private static int Project()
        {
            // Each row is a verb and its arguments for HostRunner.Program.Run, and the order
            // matters: descriptions are imported before add-object uses them, and each parent path
            // exists before its children. A '-' stands where no parent or no factory is given.
            foreach (string[] verb in new[]
            {
                new[] { "new-project", "Profibus" },
                new[] { "import-device-description", "-", Data("gateway.devdesc.xml") },
                new[] { "import-device-description", "-", Data("dpmaster.devdesc.xml") },
                new[] { "import-device-description", GsdFactory, Data("modular.gsd") },
                new[] { "import-device-description", GsdFactory, Data("compact.gsd") },
                new[] { "add-object", Device, "-", "Gateway", "5001", "EtherCAT-DP-Gateway", "1.0" },
                new[] { "add-object", Device, "Gateway", "Master", "32", "DP-Master", "1.0" },
                new[] { "add-object", Device, "Gateway/Master", "Station1", "33", "0815", "V1.2" },
                new[] { "add-object", Device, "Gateway/Master/Station1", "DI", "33", "0815", "V1.2", "Module1" },
                new[] { "add-object", Device, "Gateway/Master/Station1", "AI", "33", "0815", "V1.2", "Module3" },
                new[] { "add-object", Device, "Gateway/Master/Station1", "Counter", "33", "0815", "V1.2", "Module4" },
                new[] { "add-object", Device, "Gateway/Master", "Valves", "33", "4711", "V2.0" },
                new[] { "add-object", Device, "Gateway/Master/Valves", "DO", "33", "4711", "V2.0", "Module1" },
            })
                Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));
            // The handle is read from the runner after the verbs, because new-project replaced the
            // project.
            return HostRunner.Program.Project;
        }

        /// <summary>
        /// Resolves a slash-separated path through the runner and returns the device object opened
        /// for reading.
        /// </summary>
        private static DeviceObject Get(string path) => (DeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        /// <summary>
        /// Single throws unless exactly one connector carries the id. These tests use 0 for a
        /// slave's connector and 1 for the master's parameters.
        /// </summary>
        private static IParameterSet Parameters(string path, int nConnectorId) => Get(path).Connectors.Single(c => c.ConnectorId == nConnectorId).HostParameterSet;

        /// <summary>
        /// Two upper-case hex digits per byte, separated by blanks, so the contents of an SDO
        /// compare as one string.
        /// </summary>
        private static string Hex(ISDO sdo) => string.Join(" ", ((byte[])sdo.Data).Select(b => b.ToString("X2")));

        [Fact]
        public void GsdImportDescribesSlaveModulesAndMendsHarmlessMistakes()
        {
            var factory = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(new Guid(GsdFactory));
            // The factory advertises its file type through FileFilter before any converter is
            // created.
            Assert.Contains("*.gsd", factory.FileFilter);
            IDeviceDescriptionConverter converter = factory.Create();
            using (Stream gsd = File.OpenRead(Data("modular.gsd")))
                Assert.True(converter.Import(gsd, "modular.gsd"));
            var description = new MemoryStream();
            // Description 0 is written to the stream, which is rewound so that Install reads it
            // from the start.
            converter.GetDeviceDescription(0, description);
            description.Position = 0;
            // Install returns one identification for the slave and one for each of its four
            // modules, each printed as type, id, version and module id.
            Assert.Equal(new[] { "33 0815 V1.2", "33 0815 V1.2 Module1", "33 0815 V1.2 Module2", "33 0815 V1.2 Module3", "33 0815 V1.2 Module4" },
                DeviceRepository.Instance.Install(description).Select(i => i.ToString()));

            // The slave's user parameters: constants, a bit and a byte; module 3: a bit area and a big-endian word, one input of two words.
            IParameterSet slave = new DeviceObject(33, "0815", "V1.2").Connectors.Single(c => c.ConnectorRole == ConnectorRole.Child).HostParameterSet;
            // The slave's default user parameter bytes, written as an IEC array literal.
            Assert.Equal("[0,0,0,1,10]", slave.GetParameter(SlaveParams.SlavePrmData.Id)["userPrmData"]["userParameter"].Value);
            // The id 0815 is split into its two bytes, 0x08 and 0x15, which read 8 and 21 in
            // decimal.
            Assert.Equal("[8,21]", slave.GetParameter(SlaveParams.SlavePrmData.Id)["identNumber"].Value);
            IParameterSet module = new DeviceObject(33, "0815", "V1.2", "Module3").Connectors.Single().HostParameterSet;
            Assert.Equal("[81]", module.GetParameter(ModuleParams.ConfigData.Id).Value);
            // The last two bytes, 1 and 244, form 0x01F4 = 500 when read big-endian.
            Assert.Equal("[32,1,244]", module.GetParameter(ModuleParams.ExtPrmData.Id)["userParameter"].Value);
            // Two input words of 16 bits give 32 bits.
            Assert.Equal(32, module.GetParameter(ModuleParams.Input.Id).GetBitSize());
            Assert.Equal("0", module.GetParameter(ModuleParams.NumberOfOutputs.Id).Value);

            // compact.gsd: a default outside its range is reported, the first allowed value taken.
            converter = Convert(File.ReadAllText(Data("compact.gsd")), "compact.gsd");
            // compact.gsd yields a single description despite the warning.
            Assert.Equal(1, converter.DeviceDescriptionCount);
            // The warning names the GSD line and the parameter whose default was out of range.
            Assert.Contains("Warning: Line 18: ExtUserPrmData 1 \"Switch-off delay\": the default 250", Messages(converter));
            converter.GetDeviceDescription(0, description = new MemoryStream());
            // The replacement default shows up in the generated description XML.
            Assert.Contains("<Default>[0,0]</Default>", Encoding.UTF8.GetString(description.ToArray()));
        }

        [Fact]
        public void GsdFaultsStopTheImportWithTheirLine()
        {
            const string head = "#Profibus_DP\nIdent_Number = 0x0001\n";
            var faults = new Dictionary<string, string>
            {
                [head + "Module = \"A\" 0x10\n"] = "line 3: A block (Module, PrmText, ExtUserPrmData) is not closed",
                [head + "EndModule\n"] = "line 3: A block",
                [head + "Module = \"A\" 0x10\nModule = \"B\" 0x20\nEndModule\n"] = "line 4: A block",
                [head + "Max_Module = four\n"] = "line 3: A value is not a number.",
                [head + "Module = \"A\" 0xC0\nEndModule\n"] = "line 3: The configuration bytes",
                ["#Profibus_DP\nModel_Name = \"X\"\n"] = "line 2: The file has no Ident_Number.",
                [head + "Station_Type = 1\n"] = "line 3: The file describes no DP slave",
                [head + "Model_Name = \"X\" \\"] = "line 3: Unexpected EOF",
            };
            foreach (var fault in faults)
            {
                IDeviceDescriptionConverter converter = Convert(fault.Key, "fault.gsd");
                // A fault discards the whole file: no description is produced, even for the parts
                // that parsed.
                Assert.Equal(0, converter.DeviceDescriptionCount);
                Assert.Contains("Error: fault.gsd: " + fault.Value, Messages(converter));
            }
        }

        [Fact]
        public void ModularProfileOfTheGatewayHasTheEnabledSlaves()
        {
            Project();
            var provider = ComponentManager.Singleton.CreateInstance<IModularDeviceProfileFactory>(new Guid(ProfileFactory));
            IModularDeviceProfile profile = provider.CreateProfile(Get("Gateway"));
            // SDOs are keyed by index for the lookups below; ToDictionary would throw on a
            // repeated index.
            var sdos = profile.SDOList.ToDictionary(s => s.Index);
            // The expected order is two 0x1C1x objects, then 0xF800, then three objects for each
            // enabled slave at 0x8000 + 0x10 × slave number: 0x8000 to 0x8002 for slave 0, 0x8010
            // to 0x8012 for slave 1.
            Assert.Equal(new uint[] { 0x1C1A, 0x1C1B, 0xF800, 0x8000, 0x8001, 0x8002, 0x8010, 0x8011, 0x8012 }, profile.SDOList.Select(s => s.Index));
            // Bus parameters: bpFlag bit 0 set, poll timeout 0; slave 0: PrmData with its and its modules' user parameters, CfgData of its modules.
            Assert.Equal("10 00 20 00 01 06 2C 01 0B 00 96 00 00 01 10 27 00 00 0A 7E 01 01 06 00 00 00 78 00", Hex(sdos[0xF800]));
            Assert.Equal("80 00 00 0B 08 15 00 00 00 00 01 0A 20 01 F4", Hex(sdos[0x8001]));
            // Slave 0's third object; it is compared with slave 1's 0x8012 once Station1 is
            // disabled.
            Assert.Equal("10 51 C0 83 83", Hex(sdos[0x8002]));
            Assert.Equal("21", Hex(sdos[0x8012]));
            // The input PDO has one entry per input: 8, 32, 32 and 8 bits.
            IPDO inputs = profile.PDOList.Single(p => p.Index == 0x1A00);
            Assert.Equal(new uint[] { 8, 32, 32, 8 }, inputs.Entries.Select(e => e.BitSize));
            // The first three entries take sub-indices 1 to 3 and the last one takes 0.
            Assert.Equal(new ushort[] { 1, 2, 3, 0 }, inputs.Entries.Select(e => e.SubIndex));
            // Input and output PDOs are listed in this exact order.
            Assert.Equal(new uint[] { 0x1A00, 0x1600, 0x1601, 0x1A83, 0x1A84 }, profile.PDOList.Select(p => p.Index));

            // A disabled slave takes no part: the next one moves up to slave 0.
            Get("Gateway/Master/Station1").Disable = true;
            // A new profile is created after the change; the earlier one is not updated.
            profile = ComponentManager.Singleton.CreateInstance<IModularDeviceProfileFactory>(new Guid(ProfileFactory)).CreateProfile(Get("Gateway"));
            // Valves is now slave 0, so 0x8002 holds the 21 that slave 1's 0x8012 held before.
            Assert.Equal("21", Hex(profile.SDOList.Single(s => s.Index == 0x8002)));
            // PDOs 0x1A84 and 0x1A83 now describe Valves alone.
            Assert.Equal(new uint[] { 8, 8 }, profile.PDOList.Single(p => p.Index == 0x1A84).Entries.Select(e => e.BitSize));
            Assert.Equal(new uint[] { 1, 1, 14 }, profile.PDOList.Single(p => p.Index == 0x1A83).Entries.Select(e => e.BitSize));
            // Only the gateway yields a profile; for the master the factory returns null.
            Assert.Null(provider.CreateProfile(Get("Gateway/Master")));
        }

        [Fact]
        public void InitSlaveTakesTheMastersWatchdogAndMarksTheSlave()
        {
            int project = Project();
            var data = new ProfibusData();
            Guid station = HostRunner.Program.Find("Gateway/Master/Station1").ObjectGuid;
            // The default watchdog time is read from the master: 50 in this project.
            Assert.Equal(50u, data.GetDefaultWatchdogTime(Get("Gateway/Master")));
            // Writes station address 7 and watchdog 50 to Station1. LoadSlaves then reads the
            // slave configuration back from the master's children.
            data.InitSlave(project, station, 7, 50);
            SlaveConfig slave = data.LoadSlaves(Get("Gateway/Master"), true).First();
            // The watchdog is stored as two factors, and 10 × wdFact1 × wdFact2 must give back the
            // 50 passed to InitSlave.
            Assert.Equal(new object[] { "7", (byte)0x88, 50 }, new object[] { Parameters("Gateway/Master/Station1", 0).GetParameter(SlaveParams.StationAddress.Id).Value,
                slave.slavePrmData.stationStatus, 10 * slave.slavePrmData.wdFact1 * slave.slavePrmData.wdFact2 });
            // InitSlave also marks the object as initialised.
            Assert.True(DeviceInitStatus.CheckInitialized(SystemInstances.ObjectMgr.GetObjectToRead(project, station)));
            // Modules are loaded in the order they were added, with input sizes of 8, 32 and 32
            // bits.
            Assert.Equal(new[] { "DI", "AI", "Counter" }, slave.modules.Select(m => m.name));
            Assert.Equal(new[] { 8u, 32u, 32u }, slave.modules.Select(m => m.module.inputSize));

            // The DP-V1 Prm_Structure bit: bit 3 of the third user parameter byte.
            data.UpdateSlavePrmStruct(project, station, true);
            // The third byte goes from 0 to 8 and the other bytes stay as they were.
            Assert.Equal("[0,0,8,1,10]", Parameters("Gateway/Master/Station1", 0).GetParameter(SlaveParams.SlavePrmData.Id)["userPrmData"]["userParameter"].Value);
            data.UpdateSlavePrmStruct(project, station, false);
            // Clearing the bit restores the original array.
            Assert.Equal("[0,0,0,1,10]", Parameters("Gateway/Master/Station1", 0).GetParameter(SlaveParams.SlavePrmData.Id)["userPrmData"]["userParameter"].Value);
        }

        /// <summary>
        /// A minimal IConnectorEditor that only tells GroupController which frame and connector to
        /// work on.
        /// </summary>
        private sealed class Editor : IConnectorEditor
        {
            public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

            public int ConnectorId { get; set; }
        }

        [Fact]
        public void GroupsAreStoredOnTheMasterAndTheirSlaves()
        {
            int project = Project();
            // The frame is opened on the master; connector 1 holds the master parameters where the
            // groups are kept.
            var frame = new ConnectorEditorFrame(project, HostRunner.Program.Find("Gateway/Master").ObjectGuid);
            var controller = new GroupController(new Editor { ConnectorEditorFrame = frame, ConnectorId = 1 });
            var form = new GroupForm(controller);
            controller.Load();
            // ShownSlaves lists the master's slaves in project order.
            Assert.Equal(new[] { "Station1", "Valves" }, form.ShownSlaves.Select(s => s.name));
            // The name group 1 has before any edit.
            Assert.Equal("Gr 1", controller.Groups[1].groupName);
            // The slave's GSD file, kept with its description: it can be synchronised and frozen.
            GsdFile gsd = controller.GetGSD(form.ShownSlaves.First());
            // Model name, sync support and freeze support as read from the slave's GSD file.
            Assert.Equal(new object[] { "IO Station X20", true, true }, new object[] { gsd.ModelName, gsd.SyncModeSupported, gsd.FreezeModeSupported });

            controller.Groups[1].groupName = "Fast";
            SlaveConfig station = form.ShownSlaves.First();
            // The bitwise OR adds Group2 to the slave's group byte; UpdatedSlave then passes the
            // edited config to the controller.
            station.slavePrmData.group |= (byte)DPGroup.Group2;
            controller.UpdatedSlave(station);
            // Both the controller and the frame are saved before anything is read back from the
            // project.
            controller.Save();
            frame.Save();
            // Group n is stored as parameter GroupPrm.Id + n, named after the group and excluded
            // from download.
            IParameter name = Parameters("Gateway/Master", 1).GetParameter(MasterParams.GroupPrm.Id + 1);
            Assert.Equal("Fast", name.VisibleName);
            Assert.False(((DeviceParameter)name).Download);
            // The stored struct of Station1 now shows group:=2 next to its other Prm values.
            Assert.Equal("(stationStatus:=128, wdFact1:=0, wdFact2:=0, minTsdr:=11, identNumber:=[8,21], group:=2, userPrmData:=(userParameter:=[0,0,0,1,10]))",
                Parameters("Gateway/Master/Station1", 0).GetParameter(SlaveParams.SlavePrmData.Id).Value);

            // The editor of a slave finds the master's groups; the selected group shows its slaves only.
            controller = new GroupController(new Editor { ConnectorEditorFrame = new ConnectorEditorFrame(project, station.guid), ConnectorId = 0 });
            // The second controller works on the slave's own frame with connector 0.
            form = new GroupForm(controller);
            controller.Load();
            Assert.False(controller.isMaster);
            Assert.Equal("Fast", controller.Groups[1].groupName);
            // Selecting group 1 narrows ShownSlaves to its members; Valves was never added to it
            // and is left out.
            controller.ChangeSelectedGroup(controller.Groups[1]);
            Assert.Equal(new[] { "Station1" }, form.ShownSlaves.Select(s => s.name));
        }

        [Fact]
        public void ParameterAdaptersWriteIecLiteralsByType()
        {
            Project();
            // Opened to modify so that parameters can be added; SetObject below commits the
            // change.
            IMetaObject master = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("Gateway/Master").ObjectGuid);
            IParameterSet set = ((IDeviceObject)master.Object).Connectors.Single(c => c.ConnectorId == 1).HostParameterSet;
            // Ids 1 and 2 are added to connector 1's set with the IEC types STRING(20) and BOOL.
            set.AddParameter(1, "Text", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING(20)");
            set.AddParameter(2, "Flag", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL");
            // The adapter takes IParameterSet2, so the cast throws if the set does not implement
            // it.
            var adapter = new ParameterSetAdapter((IParameterSet2)set);
            adapter.Write(1, "abc");
            adapter.Write(2, true);
            SystemInstances.ObjectMgr.SetObject(master, true, null);
            // Values are stored as IEC literals: a quoted string and TRUE.
            Assert.Equal(new[] { "'abc'", "TRUE" }, new[] { adapter.ReadString(1).Value, adapter.ReadBool(2).Value });
            // StringValue gives the text without quotes, and the bool reading converts to bool
            // directly.
            Assert.Equal("abc", adapter.ReadString(1).StringValue);
            Assert.True(adapter.ReadBool(2));
            // Extra blanks inside the array literal are accepted.
            Assert.Equal(new ushort[] { 1, 2, 3 }, ParamUtil.CreateNumericArray<ushort>("[1,  2,3]", out bool error));
            // 300 does not fit a byte, so the conversion throws instead of truncating.
            Assert.Throws<Exception>(() => ParamUtil.CreateNumericArray<byte>("[1, 300]", out error));
            // ReadStruct reads a struct parameter of the master; its tSlot member holds 300 in
            // this project.
            Assert.Equal((ushort)300, adapter.ReadStruct(MasterParams.MasterPrmSet.Id).ReadNumber<ushort>(MasterPrmComponents.tSlot.Name).NumericValue);
        }
    }
}

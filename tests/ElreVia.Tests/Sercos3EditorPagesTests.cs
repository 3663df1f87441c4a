/*
 * Builds a project with a Sercos III master, one slave and one module from description files by
 * driving the host runner's command verbs, then opens a device editor, sets its controls by name,
 * saves, and reads connector host parameters back by id to check what each editor page stored.
 * Some tests skip the editor and call the config helper directly, reaching non-public mapping
 * methods and an internal container type through reflection. The tests share the "Host"
 * collection, so they run one after another against the process-wide SystemInstances state. Each
 * test that touches the project starts with new-project, so no state from an earlier test is
 * relied on.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>063's connector editors as the host's device editor opens them: the master's, a slave's and a module's
    /// pages, on a master (Sercos3Data/master.devdesc.xml) with a slave and its DI8 module imported from io.sddml.xml.</summary>
    [Collection("Host")]
    public class Sercos3EditorPagesTests
    {
        /// <summary>
        /// Device type GUID passed to every add-object verb; PLC, master, slave and module all use
        /// it and differ only by the arguments that follow it.
        /// </summary>
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        /// <summary>
        /// Resolves description files from the Sercos3Data folder beside the test assembly, so
        /// those files have to be copied to the test output directory.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(Sercos3EditorPagesTests).Assembly.Location), "Sercos3Data", file);

        /// <summary>
        /// The first element is the verb and the rest are its arguments; a false result from the
        /// runner fails the test at that step instead of letting later steps run on a half-built
        /// project.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>
        /// Reads the committed object, not the editor's copy: it resolves the path to a GUID, takes
        /// only the first connector and returns the host parameter's value as its string form.
        /// </summary>
        private static string Parameter(string path, long lId) => ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object)
            .Connectors.Cast<IConnector>().First().HostParameterSet.GetParameter(lId).Value;

        /// <summary>
        /// Each add-object names its parent's path ("-" for none), so the objects are added parent
        /// first: PLC, then Master under it, then IO1 under Master, then DI8 under IO1.
        /// </summary>
        private static void MasterWithASlave()
        {
            Run("new-project", "Sercos");
            // Both descriptions are imported before any add-object, because the objects added
            // below are built from them.
            Run("import-device-description", "-", Data("master.devdesc.xml"));
            Run("import-device-description", "4847EC7B-9354-4187-A77C-C5E839BC8F38", Data("io.sddml.xml"));
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0070", "1.0.0.0");
            Run("add-object", Device, "PLC/Master", "IO1", "71", "2a IO200", "Revision=16#1");
            // The module repeats its slave's arguments plus a last one that picks the module entry
            // within the slave's description.
            Run("add-object", Device, "PLC/Master/IO1", "DI8", "71", "2a IO200", "Revision=16#1", "2a_IO200_17_0");
        }

        /// <summary>Opens the device's editor, does the steps on it and saves it as the user does (the runner's save); the main window is given back.</summary>
        private static void Edit(string path, System.Action<_3S.ElreVia.Host.DeviceEditorView> steps)
        {
            // The device-editor verb leaves the opened editor as the frame's active view, and the
            // next line relies on that to reach it.
            Run("device-editor", path);
            var view = (_3S.ElreVia.Host.DeviceEditorView)SystemInstances.Engine.Frame.ActiveView;
            try
            {
                steps(view);
                // The save runs inside the try, so a step that throws skips the save but still
                // reaches the cleanup below.
                Run("save");
            }
            finally
            {
                SystemInstances.Engine.Frame.CloseView(view);
                // After the view is closed, the frame is cleared so that no frame from this test
                // stays on the shared engine for the next test in the collection.
                SystemInstances.Engine.Frame = null;
            }
        }

        [Fact]
        public void TheMasterPageStoresItsIpAddressAndSnapsACycleTimeToAnAllowedOne()
        {
            MasterWithASlave();
            Edit("PLC/Master", view =>
            {
                // 1234567 is not one of the allowed cycle times; the assertion below expects
                // 1250000 to be stored in its place.
                Run("set-value", "_numCycleTime", "1234567");
                Run("set-value", "_ipAddressControl", "192.168.10.7");
            });
            Assert.Equal("1250000", Parameter("PLC/Master", 256));
            // The address is stored as its four octets in a bracketed, comma-separated list.
            Assert.Equal("[192,168,10,7]", Parameter("PLC/Master", 352));
        }

        [Fact]
        public void TheSlavePageStoresTheSercosAddress()
        {
            MasterWithASlave();
            Edit("PLC/Master/IO1", view => Run("set-value", "_numSercosAddress", "5"));
            Assert.Equal("5", Parameter("PLC/Master/IO1", 0x10107));
        }

        [Fact]
        public void AnIdnAddedOnTheModulesInitPageIsStoredInPhase2()
        {
            MasterWithASlave();
            Edit("PLC/Master/IO1/DI8", view =>
            {
                // The selected tree node decides which phase the next added IDN goes to; here it
                // is phase 2.
                Run("set-value", "_parametersTree", "Phase 2");
                // A value that does not fit its data type is refused: the dialog stays open and is cancelled.
                Run("click", "_btAdd", "OK", "_numSE=36", "_tbName=Velocity", "_comboDataType=UINT", "_tbValue=70000");
                // 7000 fits UINT (0 to 65535) and is accepted, while 70000 in the click above
                // exceeds that range.
                Run("click", "_btAdd", "OK", "_numSE=36", "_tbName=Velocity", "_comboDataType=UINT", "_tbValue=7000");
            });
            Assert.Equal("1", Parameter("PLC/Master/IO1/DI8", 268435456));
            // Only the accepted 7000 appears, which shows that the refused 70000 left nothing
            // behind.
            Assert.Equal("7000", Parameter("PLC/Master/IO1/DI8", 268435458));
        }

        [Fact]
        public void AModulesPhase2IdnKeepsItsSlotsSiWhenSavedAgainAfterTheInstanceCheck()
        {
            MasterWithASlave();
            Edit("PLC/Master/IO1/DI8", view =>
            {
                Run("set-value", "_parametersTree", "Phase 2");
                Run("click", "_btAdd", "OK", "_numSE=36", "_tbName=Velocity", "_comboDataType=UINT", "_tbValue=7000");
            });
            // As the real-time data page does: the instance is checked, then phase 2 is read and saved on the same helper.
            // The DI8 is the first module in its slave's slots: SI 1.
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Master/IO1/DI8").ObjectGuid);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().First();
            // The helper is built on the same connector that is later committed, so what it saves
            // is what gets read back.
            var helper = new PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3ConfigHelper(connector);
            helper.CheckInstance();
            helper.SaveParametersPhase2(connector, helper.GetParametersPhase2());
            // Commits the modified object so that the read below sees the phase-2 data this helper
            // saved.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            // The IDN sub-element holds an IEC literal, and the language model's converter turns
            // it into an integer.
            SystemInstances.LanguageModelMgr.GetConverterFromIEC().GetInteger(((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, meta.ObjectGuid).Object)
                .Connectors.Cast<IConnector>().First().HostParameterSet.GetParameter(268435457).SubElements["IDN"].Value, out object value, out _);
            // Loading the raw value into an EIDN splits it into its SE and SI parts, which are
            // expected to be the entered 36 and the slot's 1.
            var eidn = new PELTELOR.ElreVia.DeviceEditorSercos3.EIDN { Bin = System.Convert.ToUInt32(value) };
            Assert.Equal(new uint[] { 36, 1 }, new[] { eidn.uiSE, eidn.uiSI });
        }

        [Fact]
        public void AnIdnAddedOnTheSlavesInitPageIsStoredInPhase3()
        {
            MasterWithASlave();
            Edit("PLC/Master/IO1", view =>
            {
                // On the slave's editor the control names carry the "Init/" prefix, unlike the
                // module's editor above.
                Run("set-value", "Init/_parametersTree", "Phase 3");
                // The slave's dialog takes an offset (_numOffset) where the module's dialog takes
                // _numSE.
                Run("click", "Init/_btAdd", "OK", "_numOffset=1", "_tbName=Tcyc", "_comboDataType=UDINT", "_tbValue=500000");
            });
            Assert.Equal("1", Parameter("PLC/Master/IO1", 268439552));
        }

        [Fact]
        public void AnInputAddedOnADrivesRealTimePageBecomesAFunctionGroupWithItsChannel()
        {
            Run("new-project", "Sercos");
            Run("import-device-description", "-", Data("master.devdesc.xml"));
            // A drive description is imported here instead of io.sddml.xml, so this test builds
            // its own tree rather than calling MasterWithASlave.
            Run("import-device-description", "4847EC7B-9354-4187-A77C-C5E839BC8F38", Data("drive.sddml.xml"));
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0070", "1.0.0.0");
            Run("add-object", Device, "PLC/Master", "AX", "71", "2a AX100", "Revision=16#3");
            Run("add-object", Device, "PLC/Master/AX", "Drive", "71", "2a AX100", "Revision=16#3", "2a_AX100_0_0");
            // Adds a DINT input at offset 51 through the drive module's real-time page.
            Edit("PLC/Master/AX/Drive", view => Run("click", "_btAddInput", "OK", "_numOffset=51", "_tbName=Position", "_comboDataType=DINT"));
            Assert.Equal("5", Parameter("PLC/Master/AX/Drive", 65616));
            Assert.Equal("0", Parameter("PLC/Master/AX/Drive", 33554435));
        }

        [Fact]
        public void AModuleWithAnOversamplingDomainInItsDescriptionGetsTheOversamplingPage()
        {
            Run("new-project", "Sercos");
            Run("import-device-description", "-", Data("master.devdesc.xml"));
            Run("import-device-description", "4847EC7B-9354-4187-A77C-C5E839BC8F38", Data("ovs.sddml.xml"));
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0070", "1.0.0.0");
            Run("add-object", Device, "PLC/Master", "IO1", "71", "2a IO300", "Revision=16#2");
            Run("add-object", Device, "PLC/Master/IO1", "DI8", "71", "2a IO300", "Revision=16#2", "2a_IO300_17_0");
            Edit("PLC/Master/IO1/DI8", view =>
            {
                // Controls.Find searches child controls recursively, and Single fails the test
                // unless exactly one control has that name.
                var domains = (_3S.ElreVia.Controls.Controls.TreeTableView)view.Control.Controls.Find("_ovsDomains", true).Single();
                // Exactly one domain is expected, named as in ovs.sddml.xml.
                Assert.Equal(new[] { "Fast inputs" }, domains.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text));
            });
        }

        [Fact]
        public void TheModulesRealTimeDataPageListsItsFunctionGroups()
        {
            MasterWithASlave();
            Edit("PLC/Master/IO1/DI8", view =>
            {
                var tree = (_3S.ElreVia.Controls.Controls.TreeTableView)view.Control.Controls.Find("_parameterTree", true).Single();
                // A group row is listed first, followed by its channel indented by four spaces.
                Assert.Equal(new[] { "Digital Input", "    Input" }, tree.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text));
            });
        }

        [Fact]
        public void TheModulesMappingPacksItsEightBitsWithoutChangingItsFunctionGroup()
        {
            MasterWithASlave();
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Master/IO1/DI8").ObjectGuid);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().First();
            // A module of an SDDML description of major revision 1 (the current mapping); as the real-time data page's Save does,
            // with the group's IO monitoring on: the groups it holds make the mapping.
            connector.HostParameterSet.GetParameter(0x100010).Value = "1";
            // The helper reads the groups from the connector; Single then picks the one group that
            // has input channels and fails if there is not exactly one.
            System.Collections.ArrayList groups = new PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3ConfigHelper(connector).GetFunctionGroups();
            var group = groups.Cast<PELTELOR.ElreVia.DeviceEditorSercos3.FunctionGroupItem>().Single(g => g.PDIn.uiChannelNbr > 0);
            group.IoMonitoring.bEnabled = true;
            // CreateMapping is private and static, so it is invoked through reflection; null is
            // passed where oversampling data would go.
            typeof(PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3ConfigHelper).GetMethod("CreateMapping", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .Invoke(null, new object[] { connector, groups, null });
            // Eight channels of width one: the module's eight bits are packed one bit per channel.
            Assert.Equal(new ushort[] { 8, 1 }, new[] { group.PDIn.uiChannelNbr, group.PDIn.uiChannelWidth });
            // Exactly one "IO monitoring" parameter is expected, and it has to be typed as a
            // bit-field byte.
            Assert.Equal(new[] { "localTypes:TBitFieldByte" }, connector.HostParameterSet.Cast<IParameter>().Where(p => p.VisibleName == "IO monitoring").Select(p => ((IParameter10)p).ParamType));
        }

        [Fact]
        public void TheModulesMappingKeepsItsVariablesAndCountsWhenAnOversamplingSignalHasAnUnsupportedLength()
        {
            MasterWithASlave();
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Master/IO1/DI8").ObjectGuid);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().First();
            connector.HostParameterSet.GetParameter(0x100010).Value = "1";
            System.Collections.ArrayList groups = new PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3ConfigHelper(connector).GetFunctionGroups();
            var group = groups.Cast<PELTELOR.ElreVia.DeviceEditorSercos3.FunctionGroupItem>().Single(g => g.PDIn.uiChannelNbr > 0);
            var createMapping = typeof(PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3ConfigHelper).GetMethod("CreateMapping", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            // A first mapping run creates the parameters, so that the variable mapping below has
            // something to attach to.
            createMapping.Invoke(null, new object[] { connector, groups, null });
            // A variable is mapped onto 0x2000001 before the second run, so the test can check
            // that the run keeps it.
            connector.HostParameterSet.GetParameter(0x2000001).IoMapping.VariableMappings.AddMapping("App.GVL.Inputs", false);
            // The user checks an oversampling signal of the group's inputs that is 12 bits long.
            var ovs = new PELTELOR.ElreVia.DeviceEditorSercos3.OversamplingData();
            var domain = new PELTELOR.ElreVia.DeviceEditorSercos3.OVSDomainData { DomainName = "Fast inputs", NumberOfSamples = 2 };
            domain.Signals.Add(new PELTELOR.ElreVia.DeviceEditorSercos3.OVSSignalData { IDN = group.PDIn.EIDN, SymbolicName = "Sample", Length = 12, Checked = true, IsInput = true });
            ovs.DomainList.Add(domain);
            // Second run, now with the checked 12-bit signal; the variable and the value "2" in
            // 0x2000000 are expected to be unchanged.
            createMapping.Invoke(null, new object[] { connector, groups, ovs });
            Assert.Equal(new[] { "App.GVL.Inputs" }, connector.HostParameterSet.GetParameter(0x2000001).IoMapping.VariableMappings.Cast<IVariableMapping>().Select(m => m.Variable));
            Assert.Equal("2", connector.HostParameterSet.GetParameter(0x2000000).Value);
        }

        [Fact]
        public void TheModulesDiagnosisMappingCountsEveryChannelItCreates()
        {
            MasterWithASlave();
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Master/IO1/DI8").ObjectGuid);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().First();
            // A group with four byte-wide input channels: four IDs, four counted.
            var group = new PELTELOR.ElreVia.DeviceEditorSercos3.FunctionGroupItem { stName = "Bytes" };
            group.PDIn.uiChannelNbr = 4;
            // With four channels of eight bits each, the group is four bytes wide.
            group.PDIn.uiChannelWidth = 8;
            typeof(PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3ConfigHelper).GetMethod("CreateIOMapping", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .Invoke(null, new object[] { connector, new System.Collections.ArrayList { group }, ChannelType.Input });
            Assert.Equal("4", connector.HostParameterSet.GetParameter(0x2000000).Value);
            // Checking both the count and the presence of 0x2000004 makes the test fail if the
            // count leaves out a channel that was created.
            Assert.True(connector.HostParameterSet.Contains(0x2000004));
        }

        [Fact]
        public void AUserParameterEditedAfterAResetToDefaultsLeavesTheDefaultsAsTheyAre()
        {
            var data = new System.Collections.Generic.Dictionary<int, byte[]> { { 0, new byte[] { 5, 6 } } };
            var defaults = new System.Collections.Generic.Dictionary<int, byte[]> { { 0, new byte[] { 1, 2 } } };
            System.Type type = typeof(PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3ConfigHelper).Assembly.GetType("PELTELOR.ElreVia.DeviceEditorSercos3.UsrPrmContainer");
            // The container is internal, so it is built by name; the third constructor argument is
            // false.
            object container = System.Activator.CreateInstance(type, data, defaults, false);
            // After the reset the data image is expected to hold the defaults' bytes {1, 2} in
            // data's own array, because editing the image changes data[0] to {9, 2} while
            // defaults[0] stays {1, 2}.
            type.GetMethod("SetToDefault").Invoke(container, null);
            byte[] image = ((System.Collections.Generic.Dictionary<int, byte[]>)type.GetProperty("DataImage").GetValue(container))[0];
            image[0] = 9;
            Assert.Equal(new byte[] { 9, 2 }, data[0]);
            Assert.Equal(new byte[] { 1, 2 }, defaults[0]);
        }
    }
}

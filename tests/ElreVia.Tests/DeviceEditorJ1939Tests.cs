/*
 * Tests of the J1939 device editor plug-in, driven through the host runner's verbs and the
 * plug-in's own classes. They cover DBC parsing and its SQLite database, the manager page that
 * picks the default database, and ECU parameter groups stored as connector parameters with mapped
 * variables. They also cover address-conflict checks with their generated error program, the add
 * dialogs driven by the runner's dialog verb, and the logger filter and code converters. Project
 * builds the device tree, Install writes network.dbc into the database folder under a given name,
 * and Modify wraps a change between GetObjectToModify and SetObject. Each test deletes the
 * databases it installs, and the logger test puts back the default database it replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC;
using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;
using Xunit;

namespace ElreVia.Tests
{
    [Collection("Host")]
    public class DeviceEditorJ1939Tests
    {
        /// <summary>
        /// Type GUIDs handed to the add-object verb for devices and for the application.
        /// </summary>
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", Application = "ECADC42E-716E-4FF3-A93C-0CD143F9743F";
        private const string LoggerFactory = "{538C75FB-83D0-45D8-A1E2-B9DADF163855}";

        /// <summary>
        /// Test data is read from the J1939Data folder beside the test assembly.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(DeviceEditorJ1939Tests).Assembly.Location), "J1939Data", file);

        /// <summary>PLC (App) / Manager / the ECUs, as the host runner builds it.</summary>
        private static void Project(params string[] ecus)
        {
            // Order matters: the device descriptions are imported before the manager and ECUs that
            // use them, and each parent is added before its children.
            var verbs = new List<string[]>
            {
                new[] { "new-project", "J1939" },
                new[] { "add-object", Device, "-", "PLC", "4096", "1000 0001" },
                new[] { "add-object", Application, "PLC", "App" },
                new[] { "import-device-description", "-", Data("manager.devdesc.xml") },
                new[] { "import-device-description", "-", Data("ecu.devdesc.xml") },
                new[] { "add-object", Device, "PLC", "Manager", "15", "J1939-Manager", "1.0" },
            };
            // Every ECU has the same type and version and differs only by name.
            verbs.AddRange(ecus.Select(e => new[] { "add-object", Device, "PLC/Manager", e, "25", "J1939-ECU", "1.0" }));
            // The first element of each entry is the verb; the rest are its arguments.
            foreach (string[] verb in verbs)
                Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));
        }

        /// <summary>
        /// Single throws if the device has no connector of that module type, or more than one.
        /// </summary>
        private static IConnector Connector(string path, int nModuleType) =>
            ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object)
                .Connectors.Cast<IConnector>().Single(c => c.ModuleType == nModuleType);

        /// <summary>
        /// Reads a non-public instance field by name from the object's runtime type; a wrong name
        /// leaves GetField null, and the call then throws.
        /// </summary>
        private static T Field<T>(object obj, string name) => (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

        /// <summary>Installs the network as the database stand-in "name.db" (the manager page's install step).</summary>
        private static string Install(string name)
        {
            // The existing file is deleted so SaveToFile writes a fresh database; its error text
            // is shown if it fails.
            Directory.CreateDirectory(J1939Helper.GetDatabaseFolder());
            string target = Path.Combine(J1939Helper.GetDatabaseFolder(), name + ".db");
            File.Delete(target);
            using (DAOFactory factory = DAOFactory.GetDaoFactory(Data("network.dbc")))
                Assert.True(factory.SaveToFile(target, out string error), error);
            // Callers delete the returned file when they are done.
            return target;
        }

        [Fact]
        public void DbcImportMakesADatabaseAndSkipsStackMessages()
        {
            var file = new DbcFile(Data("network.dbc"));
            // The reporter collects the parser's warnings for the check below.
            var reporter = new ErrorReporter();
            Assert.True(file.Parse(reporter));
            // 0xF004 equals 61444, the PGN read back as EEC1 from the database.
            Assert.Equal(new uint[] { 0xEF00, 0xF004, 0xFECA, 0xFEF1 }, file.ParameterGroups.Keys.OrderBy(k => k));
            Ecu engine = file.Ecus.Single(e => e.Name == "Engine");
            Assert.Equal(new[] { "EEC1", "CCVS" }, engine.TxParameterGroups.Select(pg => pg.sName));
            // The point-to-point command of the gateway (address 17) reaches the engine at address 0.
            Assert.Equal((byte)17, engine.RxP2PParameterGroups.Single().SourceAddress);
            // A warning starting with "Engine: the diagnostic message DM1" shows that DM1 was
            // skipped rather than imported.
            Assert.Contains(reporter.LogMessages, m => m.Severity == Severity.Warning && m.Text.StartsWith("Engine: the diagnostic message DM1"));

            string db = Install("network");
            using (DAOFactory factory = DAOFactory.GetDaoFactory(db))
            {
                IPGDAO pgs = factory.GetPgDao();
                ParameterGroup eec1 = pgs.FindPGByPGN(61444);
                Assert.Equal(new object[] { "EEC1", "Electronic engine controller 1", (ushort)8, (byte)3 }, new object[] { eec1.sName, eec1.sDescription, eec1.usLength, eec1.byPriority });
                // The signals come in through LoadSignalRelations before SignalList is read.
                pgs.LoadSignalRelations(eec1);
                // Each signal is shown as name@bit position: torque at bit 16, speed at bit 24.
                Assert.Equal(new[] { "ActualEngineTorque@16", "EngineSpeed@24" }, eec1.SignalList.Select(s => s.sName + "@" + s.Link.usBitPos));
                // FindByText takes a pattern with % wildcards; "%CCV%" matches CCVS only.
                Assert.Equal(new[] { "CCVS" }, pgs.FindByText("%CCV%").Select(pg => pg.sName));
                Signal speed = factory.GetSignalDao().FindSignalsBySPN(190).Single();
                // The speed signal is 16 bits at 0.125 rpm per bit and is linked back to PGN
                // 61444.
                Assert.Equal(new object[] { 0.125, "rpm", (ushort)16, 61444u }, new object[] { speed.dScaling, speed.sUnit, speed.usBitSize, speed.Link.uiPGN });
            }
            File.Delete(db);
            // A file without the .dbc extension gives null, while a .dbc path that does not exist
            // throws exactly Exception, the type Assert.Throws requires.
            Assert.Null(DAOFactory.GetDaoFactory("network.txt"));
            Assert.Throws<Exception>(() => DAOFactory.GetDaoFactory(Data("manager.devdesc.xml") + ".dbc"));
        }

        [Fact]
        public void ManagerPageSetsTheDefaultDatabase()
        {
            Project("Engine");
            string db = Install("network");
            List<IConnectorEditor> editors = HostRunner.HostVerbs.OpenDeviceEditor("PLC/Manager", out ConnectorEditorFrame frame, out Form form);
            // The manager's editor has a single page: the database page.
            var page = (DatabaseEditorPage)((IBaseDeviceEditor)editors.Single()).Pages.Single();
            // The list box shows the installed databases, the pre-installed one its default; "Set as default" takes the one selected.
            var list = Field<ListBox>(page, "_databaseListBox");
            Assert.Equal(new[] { "J1939Default (default)", "network" }, list.Items.Cast<DatabaseNode>().Select(n => n.DisplayName));
            // The selection is cleared first so that only the installed database is selected when
            // the button is clicked.
            list.ClearSelected();
            list.SelectedItem = list.Items.Cast<DatabaseNode>().Single(n => n.FilePath == db);
            Field<ToolStripButton>(page, "_btSetAsDefault").PerformClick();
            ((IBaseDeviceEditor)editors.Single()).Save(true);
            frame.Save();
            // The connector keeps the file name only, "network.db", while GetCurrentDatabasePath
            // below gives the full path.
            Assert.Equal("network.db", Connector("PLC/Manager", J1939Constants.MANAGER_TYPE).HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME).Value);
            Assert.Equal(new[] { "J1939Default", "network (default)" }, list.Items.Cast<DatabaseNode>().Select(n => n.DisplayName));
            Assert.Equal(db, J1939Helper.GetCurrentDatabasePath(ObjectOf("PLC/Manager")));
            File.Delete(db);
            form.Close();
        }

        [Fact]
        public void EcuSignalsAreStoredAsParametersWithMappedVariables()
        {
            Project("Engine");
            // The ECU is made a local device before saving, which changes how the scaling is
            // stored.
            Modify(() => Connector("PLC/Manager/Engine", J1939Constants.DEVICE_TYPE).HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE).Value = "TRUE");
            string db = Install("ecu");
            // The group is built in memory from the database with its signals, so the database can
            // be deleted before saving.
            var helper = new J1939PGConfigHelper(true);
            using (DAOFactory factory = DAOFactory.GetDaoFactory(db))
            {
                ParameterGroup eec1 = factory.GetPgDao().FindPGByPGN(61444);
                factory.GetPgDao().LoadSignalRelations(eec1);
                helper.PgList.Add(new ConfigParameterGroup(true, eec1));
            }
            File.Delete(db);
            // Saving inside Modify stores the parameters on the object; the creator takes its
            // variable names from the PLC device the ECU sits under.
            Modify(() => helper.SavePGsToConfig(Connector("PLC/Manager/Engine", J1939Constants.DEVICE_TYPE),
                new UniqueVariableCreator(J1939Helper.GetPLCDevice((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Manager/Engine").ObjectGuid).Object))));

            IParameterSet set = Connector("PLC/Manager/Engine", J1939Constants.DEVICE_TYPE).HostParameterSet;
            // PG names are stored quoted; the PGN sits in the parameter after the first one.
            Assert.Equal("1", set.GetParameter(J1939Constants.NUMBER_OF_TXPGs_ID).Value);
            Assert.Equal("\"EEC1\"", set.GetParameter(J1939Constants.FIRST_TXPG_OFFLINE_ID)["PGNName"].Value);
            Assert.Equal("61444", set.GetParameter(J1939Constants.FIRST_TXPG_OFFLINE_ID + 1)["PGN"].Value);
            // From the first Tx PG, PGSIGNAL_OFFSET reaches the first signal (torque) and
            // SIGNAL_OFFSET the next (speed); within a signal, +1 holds BitPos, +2 Scaling and +3
            // the mapped variable.
            long speed = J1939Constants.FIRST_TXPG_OFFLINE_ID + J1939Constants.PGSIGNAL_OFFSET + J1939Constants.SIGNAL_OFFSET;
            Assert.Equal("24", set.GetParameter(speed + 1)["BitPos"].Value);
            // A local device sends the inverted scaling (1 / 0.125).
            Assert.Equal(8.0, BitConverter.Int64BitsToDouble((long)ulong.Parse(set.GetParameter(speed + 2)["Scaling"].Value)));
            Assert.Equal(new[] { "ActualEngineTorque", "EngineSpeed" }, new[] { speed - J1939Constants.SIGNAL_OFFSET + 3, speed + 3 }.Select(id => set.GetParameter(id).IoMapping.VariableMappings[0].Variable));
            // The limits load back as stored, also where a point groups thousands.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            var loaded = new J1939PGConfigHelper(true);
            loaded.LoadPGsFromConfig(Connector("PLC/Manager/Engine", J1939Constants.DEVICE_TYPE));
            System.Globalization.CultureInfo.CurrentCulture = culture;
            // The last signal is EngineSpeed, whose stored maximum is 8031.875.
            Assert.Equal(8031.875, loaded.PgList.Single().SignalList.Last().dMax);

            // The device editor shows the group with its signals on the Tx page, and the local device gets an Rx page.
            List<IConnectorEditor> editors = HostRunner.HostVerbs.OpenDeviceEditor("PLC/Manager/Engine", out ConnectorEditorFrame frame, out Form form);
            IEditorPage[] pages = ((IBaseDeviceEditor)editors.Single()).Pages;
            Assert.Equal(new[] { "General", "Tx signals", "Rx signals" }, pages.Select(p => p.PageName));
            // The Tx page's table is read through its field name; Rows flattens it depth first,
            // and column 2 holds the names.
            var table = Field<TreeTableView>(pages[1], "_PGList");
            Assert.Equal(new[] { "EEC1", "ActualEngineTorque", "EngineSpeed" }, Rows(table.Model.Sentinel).Select(n => (string)n.GetValue(2)));
            // Add parameter group takes the groups picked in its dialog from the manager's (pre-installed) database.
            Assert.True(HostRunner.Program.Run("click", "Tx signals/_btAddPG", "OK", "_PGTreeTable=65265,65262"));
            Assert.Equal(new[] { "EEC1", "ActualEngineTorque", "EngineSpeed", "ET1", "EngineCoolantTemperature", "CCVS", "WheelBasedVehicleSpeed" },
                Rows(table.Model.Sentinel).Select(n => (string)n.GetValue(2)));
            form.Close();

            // A second save of another device names its variables apart from those mapped already.
            var creator = new UniqueVariableCreator(J1939Helper.GetPLCDevice(ObjectOf("PLC/Manager/Engine")));
            Assert.Equal(new[] { "EngineSpeed_1", "EngineSpeed_2", "Wheel_Speed" }, new[] { "EngineSpeed", "EngineSpeed", "Wheel Speed" }.Select(n => creator.CreateUniqueIdentifier(J1939Helper.BuildIecIdentifier(n))));
        }

        /// <summary>
        /// Pre-order: each child is followed by all of its descendants before the next child.
        /// </summary>
        private static IEnumerable<ITreeTableNode> Rows(ITreeTableNode parent) =>
            Enumerable.Range(0, parent.ChildCount).Select(parent.GetChild).SelectMany(n => new[] { n }.Concat(Rows(n)));

        private static IDeviceObject ObjectOf(string path) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        /// <summary>Changes the object between GetObjectToModify and SetObject, as the editor frame does.</summary>
        private static void Modify(Action change)
        {
            // Always works on PLC/Manager/Engine, whatever the change touches.
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Manager/Engine").ObjectGuid);
            change();
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
        }

        [Fact]
        public void ConfigurationChecksReportAddressConflictsAndGenerateCompileErrors()
        {
            // Both ECUs are added with the same address, 128, which the check reports as a
            // conflict.
            Project("Engine", "Gateway");
            IMessage conflict = SystemInstances.MessageStorage.GetMessages(null).Single(m => m.Text.StartsWith("Several devices use the address 128"));
            Assert.Equal("Several devices use the address 128: Engine, Gateway", conflict.Text);
            Assert.Equal(Severity.Error, conflict.Severity);

            Assert.True(HostRunner.Program.Run("generate-code", "PLC/App"));
            string model = LanguageModelOf();
            Assert.Contains("PROGRAM J1939_Errors", model);
            Assert.Contains("{error 'Several devices use the address 128: Engine, Gateway' show_compile}", model);

            // A local and a remote device may share an address: the messages and the model go.
            Modify(() => Connector("PLC/Manager/Engine", J1939Constants.DEVICE_TYPE).HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE).Value = "TRUE");
            Assert.DoesNotContain(SystemInstances.MessageStorage.GetMessages(null), m => m.Text.StartsWith("Several devices"));
            // With no conflict left, the J1939 provider puts no model.
            Assert.Null(LanguageModelOf());
        }

        /// <summary>
        /// SingleOrDefault gives null when the J1939 provider put no model, and throws if it put
        /// several.
        /// </summary>
        private static string LanguageModelOf() =>
            ((LanguageModelManager)SystemInstances.LanguageModelMgr).PutModels.Where(p => p.Key is J1939LanguageModelProvider).Select(p => p.Value).SingleOrDefault();

        /// <summary>
        /// A bare logger entry, so the filter can be tested without a device.
        /// </summary>
        private sealed class Entry : ILoggerEntries
        {
            public uint CmpID { get; set; }

            public uint ErrorID { get; set; }

            public uint InfoID { get; set; }

            public string Info { get; set; }
        }

        /// <summary>The Add parameter group dialog lists the database's groups in the background (here the database is busy
        /// for a second as the dialog opens): the runner's dialog verb waits for the row it is given, as the user does, and selects it.</summary>
        [Fact]
        public void AddParameterGroupTakesTheGroupOnceTheDatabaseListsIt()
        {
            string db = Install("groups");
            List<ParameterGroup> selected = null;
            // As on the host's window thread: the dialog's search comes back through the windows' messages.
            var context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                using (var dialog = new AddPGDialog(db, true, true))
                using (var writer = new System.Data.SQLite.SQLiteConnection("Data Source=" + db))
                {
                    writer.Open();
                    // An exclusive transaction on a second connection locks the database; the
                    // one-shot timer commits after 1000 ms, so the dialog's listing waits for that
                    // second.
                    new System.Data.SQLite.SQLiteCommand("BEGIN EXCLUSIVE", writer).ExecuteNonQuery();
                    using (new System.Threading.Timer(_ => new System.Data.SQLite.SQLiteCommand("COMMIT", writer).ExecuteNonQuery(), null, 1000, System.Threading.Timeout.Infinite))
                    {
                        // The selection is read while the form is closing, before it is disposed.
                        dialog.FormClosing += (s, e) => selected = dialog.GetSelectedPGs().ToList();
                        // The dialog verb is queued before ShowDialog and acts once the dialog is
                        // open: it waits for the row of PGN 61444, selects it, and saves a picture
                        // to the temp folder.
                        Assert.True(HostRunner.Program.Run("dialog", Path.Combine(Path.GetTempPath(), "addpg.png"), "_PGTreeTable=61444"));
                        dialog.ShowDialog();
                    }
                }
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                File.Delete(db);
            }
            Assert.Equal("EEC1", selected.Single().sName);
        }

        /// <summary>The Add signal dialog's user-defined signal: the SPN goes into the number box beside its label.</summary>
        [Fact]
        public void AddSignalTakesTheSpnInTheBoxBesideItsLabel()
        {
            List<ConfigSignal> signals = null;
            // No database path is given; only the user-defined signal is used.
            using (var dialog = new AddSignalDialog(string.Empty, true))
            {
                dialog.FormClosing += (s, e) => signals = dialog.GetSelectedSignals();
                // Each box is found by its group and label, "User defined/SPN" and "User
                // defined/Name".
                Assert.True(HostRunner.Program.Run("dialog", Path.Combine(Path.GetTempPath(), "addsignal.png"), "User defined/SPN=5200", "User defined/Name=Boost"));
                dialog.ShowDialog();
            }
            Assert.Equal(new object[] { 5200u, "Boost" }, new object[] { signals.Single().uiSPN, signals.Single().sName });
        }

        [Fact]
        public void LoggerShowsTheStackEntriesOfTheConnectorAndTellsTheirCodes()
        {
            Project("Engine");
            var factory = ComponentManager.Singleton.CreateInstance<ILoggerPageFilterFactory>(new Guid(LoggerFactory));
            ILoggerPageFilter filter = factory.CreateLoggerPageFilter(Connector("PLC/Manager", J1939Constants.MANAGER_TYPE));
            const uint own = 24; // the first manager connector: type 24, instance 0
            // Only this component's entries are shown, and only those whose ErrorID carries
            // instance 0 in the bits from 16 up.
            Assert.True(filter.ShowLoggerEntry(new Entry { CmpID = 0x1020, ErrorID = own }));
            Assert.False(filter.ShowLoggerEntry(new Entry { CmpID = 0x1020, ErrorID = own | (1u << 16) }));
            Assert.False(filter.ShowLoggerEntry(new Entry { CmpID = 0x1234, ErrorID = own }));
            // The ECU does not show its logger entries.
            Assert.Null(factory.CreateLoggerPageFilter(Connector("PLC/Manager/Engine", J1939Constants.DEVICE_TYPE)));

            // The converters read the default database: the test's one stands in for the shipped one, which comes back after.
            string shipped = Path.Combine(J1939Helper.GetDatabaseFolder(), "J1939Default.db");
            byte[] original = File.Exists(shipped) ? File.ReadAllBytes(shipped) : null;
            string db = Install("J1939Default");
            // Each converter's static Convert method is called by reflection, using the type's
            // full name.
            string Convert(string converter, string text) => (string)typeof(J1939Helper).Assembly.GetType("PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters." + converter)
                .GetMethod("Convert").Invoke(null, new object[] { text });
            // Text that is not a number, such as "x", converts to "unknown".
            Assert.Equal(new[] { "EEC1", "Command", "unknown", "EngineSpeed", "Root cause not known", "Unknown failure mode", "No memory", "Operational" },
                new[] { Convert("PgnConverter", "61444"), Convert("PgnConverter", "61201"), Convert("PgnConverter", "x"), Convert("SpnConverter", "190"),
                    Convert("FmiConverter", "10"), Convert("FmiConverter", "22"), Convert("CAAErrorConverter", "30103"), Convert("EcuStateConverter", "2") });
            // The shipped database is written back if there was one; otherwise the test's copy is
            // deleted.
            if (original != null)
                File.WriteAllBytes(db, original);
            else
                File.Delete(db);
        }
    }
}

/*
 * Tests the alarm configuration objects as the host runner builds them: each test issues runner
 * commands (Run.Run) to add a device, an application and an alarm configuration, then reads the
 * created objects back through the object manager of the primary project. The checks cover default
 * children, alarm groups, generated language model text, files a download puts on the device,
 * editor positions, refactoring, save and reopen, and input assistant texts. The helpers share no
 * state of their own; they all go through SystemInstances and resolve runner paths with Run.Find,
 * so they act on whichever project is primary when they are called.
 */
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>
    /// The alarm configuration part as the host joins it. Each test has its own device.
    /// </summary>
    [Collection("Host")]
    public class AlarmConfigurationTests
    {
        /// <summary>
        /// Type guids as text: the runner's add-object and create commands take them as strings,
        /// while NewAlarm and the tests turn them into Guid values for
        /// ComponentManager.CreateInstance.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";
        private const string ApplicationFactory = "ECADC42E-716E-4FF3-A93C-0CD143F9743F";
        private const string AlarmConfigurationFactory = "9648A4D4-B4EA-4911-BF8B-CB330FFEE21B";
        private const string AlarmGroup = "21F4ED1D-EC95-4666-820E-4ABF64D93D6B";
        private const string Alarm = "24DB3D30-991E-4330-9002-3D2815BBA445";
        private const string AlarmClassFactory = "F479A5CE-C1B3-42c5-8B3A-2248ABFBED0E";
        private const string DigitalObservation = "6F1D2A40-8C3B-4E57-9A21-3B7C5D0E4F12";
        private const string RangeObservation = "0B9E6C51-27D4-4A8F-B3E6-91F0A2C7D835";

        /// <summary>
        /// Read on each use rather than stored, so after new-project or open-project every helper
        /// follows the new primary project; with no primary project the Handle access throws.
        /// </summary>
        private static int Project => SystemInstances.Engine.Projects.PrimaryProject.Handle;

        /// <summary>A device (with alarm management when alarms is set) with an application and an alarm configuration.</summary>
        private static string NewApplication(string stDevice, bool bAlarms = true)
        {
            // Only a call made while no project is primary creates one, named Alarms; otherwise
            // the device is added to the project already primary, which another test may have
            // created.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                Run.Run("new-project", "Alarms");
            // The "-" argument stands where a parent path goes elsewhere in these commands;
            // bAlarms chooses between two argument strings, and PLC2 in the first test shows that
            // the second one leaves the device without room for an alarm configuration.
            Run.Run("add-object", DeviceFactory, "-", stDevice, "4096", bAlarms ? "1000 0001" : "1000 0002");
            Run.Run("add-object", ApplicationFactory, stDevice, "App");
            // The returned path has the form Run.Find resolves: device name, a slash, then the
            // child's name.
            return stDevice + "/App";
        }

        /// <summary>
        /// Resolves the path to a guid and opens that object for reading; callers cast the result,
        /// so a wrong path or wrong expected type fails there.
        /// </summary>
        private static IObject Get(string stPath) => SystemInstances.ObjectMgr.GetObjectToRead(Project, Run.Find(stPath).ObjectGuid).Object;

        /// <summary>The alarm group of the configuration (its text list has the same name).</summary>
        private static IAlarmGroupObject Group(string stConfiguration) =>
            Run.Find(stConfiguration).SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetObjectToRead(Project, g).Object).OfType<IAlarmGroupObject>().Single();

        /// <summary>An alarm of the class Error of the configuration, supervised by an observation of the type with these texts.</summary>
        private static IAlarm3 NewAlarm(string stConfiguration, string stID, string stObservation, params string[] texts)
        {
            // The alarm is created as IAlarm3 because the save and download tests call its latch
            // variable members.
            var alarm = ComponentManager.Singleton.CreateInstance<IAlarm3>(new Guid(Alarm));
            alarm.ID = stID;
            // The class is found by the name Error under the configuration, so the configuration
            // must already hold its default classes.
            alarm.SetAlarmClass((IAlarmClassObject)Get(stConfiguration + "/Error"));
            // The observation type is created untyped; SetText is reached by reflection, and each
            // text goes to the slot of its index: for the range alarm below, rPressure, 2 and rMax
            // fill slots 0, 1 and 2 and show up as rPressure >= 2 AND rPressure <= rMax.
            object observation = ComponentManager.Singleton.CreateInstance(new Guid(stObservation));
            for (int i = 0; i < texts.Length; i++)
                observation.GetType().GetMethod("SetText").Invoke(observation, new object[] { i, texts[i] });
            // A guid that names no IObservationType makes this cast throw InvalidCastException.
            alarm.ObservationType = (IObservationType)observation;
            return alarm;
        }

        /// <summary>
        /// Names come from the meta object stubs, so the objects are not opened, and the order is
        /// that of SubObjectGuids, which the order assertions in the tests depend on.
        /// </summary>
        private static string[] Children(string stPath) =>
            Run.Find(stPath).SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(Project, g).Name).ToArray();

        [Fact]
        public void AddingAConfigurationAddsClassesStorageAndTask()
        {
            string app = NewApplication("PLC1");
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");

            // Adding a configuration creates these four children in this order.
            Assert.Equal(new[] { "Error", "Warning", "Info", "AlarmStorage" }, Children(app + "/Alarm Configuration"));
            var error = (IAlarmClassObject)Get(app + "/Alarm Configuration/Error");
            // Defaults of the Error class: priority 10 and alternating acknowledgement.
            Assert.Equal(10, error.Priority);
            Assert.Equal(AcknowledgeMethod.Alternating, error.AcknowledgeMethod);
            var storage = (IDatabaseFileAlarmStorageObject)Get(app + "/Alarm Configuration/AlarmStorage");
            Assert.Equal("history", storage.SubDirectory);
            // The storage's default file limit is a record count of 5000, the same number the
            // generated code returns as GetMaxRecordCount.
            Assert.Equal(5000UL, ((ICountRecordsLimit)storage.FileLimit).CountRecords);
            // Adding the configuration also adds an AlarmManagerTask beside it whose POU list
            // holds the alarm program.
            Assert.Contains("AlarmManager.Alarm_Prg", ((TaskObject)Get(app + "/AlarmManagerTask")).Pous);
            // Only one configuration an application, and none where the device has no alarms.
            Assert.Throws<InvalidOperationException>(() => Run.Run("add-object", AlarmConfigurationFactory, app, "Second"));
            // PLC2 takes the device variant without alarms, so adding a configuration to its
            // application has to fail.
            string noAlarms = NewApplication("PLC2", false);
            Assert.Throws<InvalidOperationException>(() => Run.Run("add-object", AlarmConfigurationFactory, noAlarms, "Alarm Configuration"));
        }

        [Fact]
        public void AlarmGroupsKeepUniqueAlarmsInInternalIdOrder()
        {
            string app = NewApplication("PLC3");
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, app + "/Alarm Configuration", "Motors");
            var group = Group(app + "/Alarm Configuration");
            // A new group's text list carries the group's name.
            Assert.Equal("Motors", group.TextList.MetaObject.Name);
            // Overheat is added twice; the second add is dropped, so the group ends with two
            // alarms numbered 1 and 2 in the order they were added.
            foreach (string id in new[] { "Overheat", "Stalled", "Overheat" })
            {
                var alarm = ComponentManager.Singleton.CreateInstance<IAlarm>(new Guid(Alarm));
                alarm.ID = id;
                group.AddAlarm(alarm);
            }
            Assert.Equal(new[] { "Overheat", "Stalled" }, group.Alarms.Select(a => a.ID));
            Assert.Equal(new uint[] { 1, 2 }, group.Alarms.Select(a => a.InternalID));
            // Removing an alarm does not renumber the rest: internal id 1 then finds nothing and
            // Stalled keeps 2.
            group.RemoveAlarm(group.GetAlarm("Overheat"));
            Assert.Null(group.GetAlarm(1u));
            Assert.Equal("Stalled", group.GetAlarm(2u).ID);
        }

        [Fact]
        public void ListenerFollowsEachNewPrimaryProject()
        {
            // Each pass makes a new primary project, so the device name PLC9 is free both times;
            // the check in the second project shows that filling a new configuration with its
            // default children still works after the primary project changed.
            foreach (string project in new[] { "First", "Second" })
            {
                Run.Run("new-project", project);
                string app = NewApplication("PLC9");
                Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
                Assert.Equal(new[] { "Error", "Warning", "Info", "AlarmStorage" }, Children(app + "/Alarm Configuration"));
            }
        }

        [Fact]
        public void CodeGenerationDeclaresGroupsClassesAndStorage()
        {
            string app = NewApplication("PLC4");
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, app + "/Alarm Configuration", "Pumps");
            var group = Group(app + "/Alarm Configuration");
            var alarm = ComponentManager.Singleton.CreateInstance<IAlarm>(new Guid(Alarm));
            alarm.ID = "DryRun";
            alarm.SetAlarmClass((IAlarmClassObject)Get(app + "/Alarm Configuration/Error"));
            group.AddAlarm(alarm);

            // Outside the build only the enums are generated; the whole code is put before compile.
            Assert.DoesNotContain("gen_Inst_Pumps_AlarmGroup", LanguageModelManager.GetModel((ILanguageModelProvider)Get(app + "/Alarm Configuration")));
            // The cast to the concrete manager gives access to Compile and to PutModels, the
            // models handed over during compilation.
            var languageModelMgr = (LanguageModelManager)SystemInstances.LanguageModelMgr;
            languageModelMgr.Compile(Run.Find(app).ObjectGuid);
            string model = languageModelMgr.PutModels.Single(m => m.Key == Get(app + "/Alarm Configuration")).Value;
            // The declared instances are named after the group (Pumps), the class (Error) and the
            // storage, each of a type prefixed with __Alm_.
            Assert.Contains("gen_Inst_Pumps_AlarmGroup : __Alm_Pumps_AlarmGroup;", model);
            Assert.Contains("gen_Inst_Error_AlarmClass : __Alm_Error_AlarmClass;", model);
            Assert.Contains("gen_Storage : __Alm_AlarmStorage_AlarmStorage;", model);
            Assert.Contains("GetMaxRecordCount := 5000;", LanguageModelManager.GetModel((ILanguageModelProvider)Get(app + "/Alarm Configuration/AlarmStorage")));
            // The group's own model holds an enum item with the ID_ prefix for each alarm id.
            Assert.Contains("ID_DryRun", LanguageModelManager.GetModel((ILanguageModelProvider)group));
        }

        /// <summary>A value-change observation whose variable is not set yet.</summary>
        private sealed class UnsetChangeObservation : IObservationType
        {
            /// <summary>
            /// Stands in for an observation whose variable is missing, without depending on how a
            /// real observation reports that.
            /// </summary>
            public ObservationType Type => ObservationType.Change;

            public string Details => throw (Exception)Activator.CreateInstance(typeof(IAlarm).Assembly.GetType("PELTELOR.ElreVia.AlarmConfigurationObjects.IncompleteConfigurationException"),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { EditorPosition.None }, null);

            /// <summary>
            /// The remaining members return empty results, so only Type and Details affect code
            /// generation.
            /// </summary>
            public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition) => new SearchableTextBlock[0];

            public string GetContentString(EditorPosition position) => string.Empty;

            public _3S.ElreVia.Core.Messages.IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup) => null;
        }

        [Fact]
        public void AnIncompleteChangeAlarmWithStorageGeneratesAnErrorPragma()
        {
            string app = NewApplication("PLC15");
            string configuration = app + "/Alarm Configuration";
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, configuration, "Mixers");
            IAlarmGroupObject group = Group(configuration);
            // The group is tied to the storage before the alarm is added, which is the case the
            // test name describes.
            group.SetAlarmStorage((IAlarmStorageObject)Get(configuration + "/AlarmStorage"));
            var alarm = ComponentManager.Singleton.CreateInstance<IAlarm>(new Guid(Alarm));
            alarm.ID = "Speed";
            alarm.ObservationType = new UnsetChangeObservation();
            group.AddAlarm(alarm);
            Assert.Contains("{error '", LanguageModelManager.GetModel((ILanguageModelProvider)group));
        }

        [Fact]
        public void CodeOfAConfigurationWithoutAlarmsDeclaresNoEmptyArrays()
        {
            string app = NewApplication("PLC13");
            string configuration = app + "/Alarm Configuration";
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            var languageModelMgr = (LanguageModelManager)SystemInstances.LanguageModelMgr;
            // Recompiles on each call, so the second check sees the group that was added after the
            // first check ran.
            Func<string> model = () =>
            {
                languageModelMgr.Compile(Run.Find(app).ObjectGuid);
                return languageModelMgr.PutModels.Single(m => m.Key == Get(configuration)).Value;
            };
            // An array declared over a count of zero items would end in 0..-1]; this is checked
            // first with no group, then with a group that has no alarms.
            Assert.DoesNotContain("..-1]", model());
            Run.Run("create", AlarmGroup, configuration, "Tanks");
            Assert.DoesNotContain("..-1]", model());
        }

        [Fact]
        public void ANewAlarmRowIsNotReachedThroughAPointerItsGroupNeverSets()
        {
            string app = NewApplication("PLC14");
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, app + "/Alarm Configuration", "Pumps");
            IAlarmGroupObject group = Group(app + "/Alarm Configuration");
            var alarm = ComponentManager.Singleton.CreateInstance<IAlarm>(new Guid(Alarm));
            alarm.ID = "Leak";
            group.AddAlarm(alarm);
            // The generated code of the group must not dereference element 0 of the pointer array
            // for an alarm row.
            Assert.DoesNotContain("gen_ArrAllAlarmsAndEvents[0]^", LanguageModelManager.GetModel((ILanguageModelProvider)group));
        }

        [Fact]
        public void DownloadPutsTheDatabaseOnTheDeviceOnce()
        {
            string app = NewApplication("PLC5");
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("download", app);
            var device = (OnlineDevice)SystemInstances.OnlineMgr.GetOnlineDevice(Run.Find("PLC5").ObjectGuid);
            // The database and its metadata file go under the storage's history subdirectory and
            // are named after the application and the storage: App.AlarmStorage.
            Assert.Equal(new[] { "alarms/history/App.AlarmStorage.sqlite", "alarms/history/App.AlarmStorage.sqlite.metadata" }, device.Files.Keys);
            Assert.Equal("6;2", System.Text.Encoding.ASCII.GetString(device.Files["alarms/history/App.AlarmStorage.sqlite.metadata"]));
            byte[] database = device.Files["alarms/history/App.AlarmStorage.sqlite"];
            Run.Run("download", app);
            // Same instance, not just equal bytes: the second download, with nothing changed, does
            // not put the database file again.
            Assert.Same(database, device.Files["alarms/history/App.AlarmStorage.sqlite"]);
        }

        [Fact]
        public void EditorPositionsPackRowSubelementAndColumn()
        {
            var calculator = ComponentManager.Singleton.CreateInstance<IEditorPositionCalculator2>(new Guid("F6838BCD-CAE1-4578-823F-8CE0B12BD9C2"));
            EditorPosition position = calculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotification, calculator.CombineRows(2, 3), 5);
            // Major row 2 sits in the upper 32 bits and minor row 3 in bits 16 to 31; the low 16
            // bits, 0x4500, carry the subelement and column 5.
            Assert.Equal(0x0000000200034500L, (long)position);
            Assert.True(calculator.DetermineEditorPosition(position, out EmbeddedSubelement sub, out int major, out int minor, out byte col));
            Assert.Equal((EmbeddedSubelement.AlarmNotification, 2, 3, (byte)5), (sub, major, minor, col));
            // Fixed positions such as EditorPosition.Priority are not packed this way, so
            // unpacking them returns false.
            Assert.False(calculator.DetermineEditorPosition(EditorPosition.Priority, out sub, out int _, out col));
            // Column 32 is outside the range the calculator accepts.
            Assert.Throws<ArgumentException>(() => calculator.CalculateEditorPosition(EmbeddedSubelement.AlarmList, 1, 32));
        }

        [Fact]
        public void RefactoringRenamesVariablesInAlarmTexts()
        {
            string app = NewApplication("PLC6");
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, app + "/Alarm Configuration", "Valves");
            IAlarmGroupObject group = Group(app + "/Alarm Configuration");
            var alarm = ComponentManager.Singleton.CreateInstance<IAlarm>(new Guid(Alarm));
            alarm.ID = "Stuck";
            alarm.Deactivation = "NOT bRun AND bRunning";
            group.AddAlarm(alarm);
            group.Deactivation = "bRun";
            var support = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Refactoring.ISupportExternalRefactoring>(new Guid("C8FB61AE-C44B-4486-8B39-D4F8620535B7"));
            Assert.True(support.Supports(typeof(RenameVariableOperation), group.GetType(), null));
            // Renaming is supported for the group's type but not for a task object.
            Assert.False(support.Supports(typeof(RenameVariableOperation), typeof(TaskObject), null));

            // The references the host finds: "bRun" in the alarm's deactivation and the group's.
            SearchableTextBlock alarmText = group.GetSearchableTextBlocks().Single(b => b.Text == alarm.Deactivation);
            var rename = new RenameVariableOperation("bRun", "xRun");
            var references = new CrossRefCollection();
            // Offset 4 is where bRun starts in NOT bRun AND bRunning (N, O, T and a space come
            // before it); only that occurrence is renamed, and the bRun at the start of bRunning
            // is left as it is.
            references.Add(new CrossReference(alarmText.Position, 4, "bRun", "xRun"), rename);
            // The group's own deactivation is addressed by its fixed editor position, with the
            // name at offset 0.
            references.Add(new CrossReference((long)EditorPosition.AlarmGroupDeactivation, 0, "bRun", "xRun"), rename);
            Assert.True(support.Perform(new _3S.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs(rename), group.MetaObject, references));
            Assert.Equal("NOT xRun AND bRunning", group.GetAlarm("Stuck").Deactivation);
            Assert.Equal("xRun", group.Deactivation);
        }

        [Fact]
        public void BatchModeAddsAnAlarmClass()
        {
            string app = NewApplication("PLC11");
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            // The extra batch argument makes the runner add the class without interaction.
            Run.Run("add-object", AlarmClassFactory, app + "/Alarm Configuration", "Critical", "batch");
            Assert.IsAssignableFrom<IAlarmClassObject>(Get(app + "/Alarm Configuration/Critical"));
        }

        [Fact]
        public void DigitalAndRangeAlarmsGenerateTheirConditions()
        {
            string app = NewApplication("PLC7");
            string configuration = app + "/Alarm Configuration";
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, configuration, "Drives");
            IAlarmGroupObject group = Group(configuration);
            group.AddAlarm(NewAlarm(configuration, "Overheat", DigitalObservation, "bOverheat"));
            group.AddAlarm(NewAlarm(configuration, "Pressure", RangeObservation, "rPressure", "2", "rMax"));

            string model = LanguageModelManager.GetModel((ILanguageModelProvider)group);
            Assert.Matches(@"ID_Overheat : \s*IsTrue := \s*\{p \d+\}\(bOverheat\) = \s*\{p \d+\}\(TRUE\);", model);
            // A range observation's three texts become variable >= low AND variable <= high.
            Assert.Matches(@"ID_Pressure : \s*IsTrue := \s*\{p \d+\}\(rPressure\) >= \s*\{p \d+\}\(2\) AND \s*\{p \d+\}\(rPressure\) <= \s*\{p \d+\}\(rMax\);", model);
            // Every observation instance of the group gets the group's expression evaluator.
            Assert.Contains("gen_ObservationType2.m_expressionEvaluator := gen_exprEvaluator;", model);
        }

        [Fact]
        public void AnAlarmProjectIsSavedAndOpenedAgain()
        {
            string app = NewApplication("PLC12");
            string configuration = app + "/Alarm Configuration";
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, configuration, "Conveyors");
            IAlarm3 alarm = NewAlarm(configuration, "Jam", DigitalObservation, "bJam", "FALSE");
            // A latch variable slot is added before index 3 is set; the test then checks that
            // index 3 survives the round trip.
            alarm.AddLatchVariable();
            alarm.SetLatchVariable(3, "bAck");
            Group(configuration).AddAlarm(alarm);
            var error = (IAlarmClassObject)Get(configuration + "/Error");
            IDisplayOptions options = ComponentManager.Singleton.CreateInstance<IDisplayOptions>(new Guid("74597755-018F-4257-A457-2C597F62CF72"));
            options.FontName = "Arial";
            error.SetDisplayOptions(AlarmState.Active, options);

            // In this test, the command with this guid comes before reopening the project from its
            // path, so the reads below see the objects as they were stored.
            Run.Run("run-command", "0E1415D3-E28C-46ec-93B1-10A1D470F9DF");
            Run.Run("open-project", SystemInstances.Engine.Projects.PrimaryProject.Path);
            var read = (IAlarm3)Group(configuration).GetAlarm("Jam");
            // Both the latch variable and the observation's expression must come back from the
            // reopened project.
            Assert.Equal(("bAck", "bJam"), (read.GetLatchVariable(3), ((IExpressionObservation)read.ObservationType).Expression));
            Assert.Equal("Arial", ((IAlarmClassObject)Get(configuration + "/Error")).GetDisplayOptions(AlarmState.Active).FontName);
        }

        [Fact]
        public void ADownloadAfterNewLatchVariablesWidensTheDatabaseOnce()
        {
            string app = NewApplication("PLC8");
            string configuration = app + "/Alarm Configuration";
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, configuration, "Pumps");
            IAlarm3 alarm = NewAlarm(configuration, "Leak", DigitalObservation, "bLeak");
            Group(configuration).AddAlarm(alarm);
            // The first download creates the database; its metadata then reads 6;2, as in the
            // download test above.
            Run.Run("download", app);
            alarm.AddLatchVariable();
            alarm.SetLatchVariable(3, "bAck");
            // Two downloads follow the new latch variable; the metadata reads 6;3 after both, so
            // the second download does not widen the database again.
            Run.Run("download", app);
            Run.Run("download", app);
            var device = (OnlineDevice)SystemInstances.OnlineMgr.GetOnlineDevice(Run.Find("PLC8").ObjectGuid);
            Assert.Equal("6;3", System.Text.Encoding.ASCII.GetString(device.Files["alarms/history/App.AlarmStorage.sqlite.metadata"]));
        }

        [Fact]
        public void TheRunnerRenamesInAGroupNamedByItsType()
        {
            string app = NewApplication("PLC10");
            string group = app + "/Alarm Configuration/Valves";
            Run.Run("add-object", AlarmConfigurationFactory, app, "Alarm Configuration");
            Run.Run("create", AlarmGroup, app + "/Alarm Configuration", "Valves");
            Group(app + "/Alarm Configuration").Deactivation = "bRun OR bStop";
            // The group's object type is not named AlarmGroupObject, yet the runner still resolves
            // the paths below that name the group by type after a colon.
            Assert.NotEqual("AlarmGroupObject", Run.Find(group).ObjectType.Name);

            // The group's deactivation (position 2) as the runner names a position: part 0, index 2.
            Run.Run("refactor", "rename-variable", group + ":IAlarmGroupObject", "bRun", "xRun", "0:2:0");
            // Only bRun is renamed; bStop in the same expression stays unchanged.
            Assert.Equal("xRun OR bStop", ((IAlarmGroupObject)Get(group + ":AlarmGroupObject")).Deactivation);
        }

        [Fact]
        public void InputAssistantDocumentsOnlyAlarmEnums()
        {
            var provider = ComponentManager.Singleton.CreateInstance<IGeneratedCodeInputAssistantItemProvider2>(new Guid("43FE0B64-671E-4699-A719-A163A9383E89"));
            // Documentation is found for an ID_ item of the generated Alm_Motors_Alarm_IDs enum.
            Assert.Contains("Alarm Overheat of the alarm group Motors", provider.GetEmbeddedItemDocumentation("ID_Overheat", "Alm_Motors_Alarm_IDs"));
            // A plain type name and an item without the ID_ prefix get no documentation.
            Assert.Null(provider.GetDocumentation("Motors_IDs"));
            Assert.Null(provider.GetEmbeddedItemDocumentation("Overheat", "Alm_Motors_Alarm_IDs"));
        }
    }
}

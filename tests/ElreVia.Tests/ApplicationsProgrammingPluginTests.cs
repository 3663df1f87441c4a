/*
 * Runs xUnit tests that drive the host through HostRunner.Program.Run verbs to check how the
 * application-programming plug-in joins it: the device interpreter, object factories, task
 * dialogs, saved settings, boot images, editors and overridden build commands. Project builds a
 * fresh project holding the drive device, Memory configures a single memory area, and ClockTask
 * adds the clock task and compiles for it. ClockTask must follow Project, because it resolves the
 * drive's paths. Obj reads any object by its project path. Every test shares the host through the
 * "Host" collection, so the tests run one at a time, and most of them start by closing the primary
 * project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 016: the application-programming plug-in, as the host joins it.</summary>
    [Collection("Host")]
    public class ApplicationsProgrammingPluginTests
    {
        /// <summary>
        /// Factory and back-end identifiers, passed as strings to the host's verbs;
        /// DupApplicationFactory only serves to show that a second application is refused.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", DupTaskFactory = "22D01865-843E-472E-9021-00B99C576FA4",
            DupApplicationFactory = "D749C383-F337-4917-B80D-6919633843CA", Arm = "CC6D601F-AB32-4991-AC54-1EE1B3E1C871";
        /// <summary>
        /// String forms for the run-command verb; HostGenerateCode below is a Guid because it goes
        /// to CommandManager.GetCommand.
        /// </summary>
        private const string CreateBootApp = "D7F0B0D3-F665-4F87-93D0-E0F51517B892", GenerateCode = "B3704E3B-59E5-442E-A10B-CC3CB5939238";
        private static readonly Guid HostGenerateCode = new Guid("{095EB048-7E69-4A49-8C7C-3B3EFB494BC5}");
        /// <summary>
        /// Paths are resolved by HostRunner.Program.Find: App and Tasks sit under the drive's PLC
        /// logic, ModuleApp under the module added from module.devdesc.xml.
        /// </summary>
        private const string App = "Drive/Plc Logic/Application", Tasks = App + "/TaskConfiguration", ModuleApp = "Module/Plc Logic/Application";

        /// <summary>
        /// Looks up data files in the ApplicationsProgrammingData folder beside the test assembly,
        /// so those files must be present in the build output.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(ApplicationsProgrammingPluginTests).Assembly.Location), "ApplicationsProgrammingData", file);

        /// <summary>
        /// The first element is the verb and the rest are its arguments; a false result fails the
        /// test, and an exception from the verb propagates unchanged.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>
        /// Finds the object by path, reads it and casts it to T; a wrong T throws
        /// InvalidCastException, so tests pass object when they check the type themselves.
        /// </summary>
        private static T Obj<T>(string path) => (T)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        /// <summary>A new project with the drive of drive.devdesc.xml (a drive user program).</summary>
        private static void Project()
        {
            // The null-conditional covers the case where no project is open yet.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Apps");
            Run("import-device-description", "-", Data("drive.devdesc.xml"));
            // The identification arguments must match the description imported just before;
            // TheDrivesLogicApplicationAndTasksComeThroughTheFactories shows that this step alone
            // creates the PLC logic, the application and its task configuration.
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0205", "1.0.0.0");
        }

        /// <summary>The device's memory: one area for code and data.</summary>
        private static void Memory(string device)
        {
            // All three settings target area_0 under memory-layout\areas; size and maximal size
            // are both 65536 bytes.
            Run("target-setting", device, "memory-layout\\areas\\area_0\\flags", "Data, Code");
            Run("target-setting", device, "memory-layout\\areas\\area_0\\size", "65536");
            Run("target-setting", device, "memory-layout\\areas\\area_0\\maximal-area-size", "65536");
        }

        /// <summary>The drive's clock task (with the POU it calls), the POU compiled for the application (ARM back end).</summary>
        private static void ClockTask()
        {
            // Adding the clock task creates the Clock POU that the task calls, and the memory
            // layout is set before the compile.
            Run("add-object", DupTaskFactory, Tasks, "Clock");
            Memory("Drive");
            Run("compile", Arm, Data("clock.st"), App);
        }

        /// <summary>
        /// Brute-force search that tries every start index from 0 to data.Length - part.Length and
        /// returns the first one whose slice equals part, or -1. Example: data {1,2,3,2,3} and part
        /// {2,3} try starts 0 to 3, match at 1 and 3, and return 1. When part is longer than data
        /// by two or more bytes, the count passed to Range is negative and it throws.
        /// </summary>
        private static int IndexOf(byte[] data, byte[] part) =>
            Enumerable.Range(0, data.Length - part.Length + 1).Where(i => data.Skip(i).Take(part.Length).SequenceEqual(part)).DefaultIfEmpty(-1).First();

        [Fact]
        public void TheDeviceInterpreterReadsTheDriveFromItsDescription()
        {
            Project();
            var interpreter = ComponentManager.Singleton.GetSystemInstance<ICTDeviceInterpreter>();
            var drive = Obj<IDeviceObject>("Drive");
            Assert.True(interpreter.DeviceIsCTDevice(drive));
            Assert.Equal(CTProgramImageType.DriveUserProgram, interpreter.GetCTProgramImageType(drive));
            var tasks = interpreter.SupportedTasks(drive);
            // The order matters: Clock first, then Background, as the next assertions index
            // tasks[0].
            Assert.Equal(new[] { "Clock", "Background" }, tasks.Select(t => t.DefaultName));
            Assert.Equal(CTKindOfTask.Clock, tasks[0].CTKindOfTask);
            Assert.Equal("t#8ms", tasks[0].IntervalDefinition.Default);
            Assert.Equal(2, tasks[0].MaximumNumberOfPous);
            // xUnit compares dictionaries by their contents, so both names and both numbers must
            // match.
            Assert.Equal(new Dictionary<string, int> { { "ReadParameter", 1 }, { "WriteParameter", 2 } }, interpreter.ExternalFunctionMap(drive));
            // 0x10000 is 65536, the same value Memory uses as the area size.
            Assert.Equal(0x10000, interpreter.CodeBaseAddress(drive));
            Assert.Equal(12, interpreter.UserProgramImageID(drive));
            Assert.Equal(16, interpreter.ProgramInfoStringMaxLength(drive));
            // IsActiveApplicationType is checked only after the drive's application has been made
            // the active one.
            Run("active-application", App);
            Assert.True(interpreter.IsActiveApplicationType(CTProgramImageType.DriveUserProgram));

            // A code base address off the 4-byte boundary is refused; another vendor's device is none of the maker's.
            Run("import-device-description", "-", Data("misaligned.devdesc.xml"));
            // A second drive description with its own identification, whose code base address is
            // expected to fail the alignment check.
            Run("add-object", DeviceFactory, "-", "Misaligned", "4096", "1060 0206", "1.0.0.0");
            // The refusal surfaces as an XmlException from CodeBaseAddress, so the message text is
            // what the test checks.
            Assert.Contains("4 byte boundary", Assert.Throws<XmlException>(() => interpreter.CodeBaseAddress(Obj<IDeviceObject>("Misaligned"))).Message);
            // The device object is built directly, never added to the project, and only its
            // DeviceIdentification is passed, with a different vendor number.
            Assert.Equal(CTProgramImageType.NotCTProgramImage, interpreter.GetCTProgramImageType(new DeviceObject(4096, "0200 0007", "2.0.0.0").DeviceIdentification));
        }

        [Fact]
        public void DuringACompileTheSupportedAttributesAreTheCompiledDevicesOnly()
        {
            Project();
            // The attribute provider is created by its component Guid and cast to
            // IAttributeProvider.
            var manager = (IAttributeProvider)ComponentManager.Singleton.CreateInstance(new Guid("{2EFD5855-40FA-4FB6-A88D-E46B34C3E49A}"));
            Run("import-device-description", "-", Data("attributes.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Module", "4096", "1060 0330", "1.0.0.0");
            var seen = new List<string>();
            // Records the provided attribute names, comma-joined, at each BeforeCompile, so seen
            // gets one entry per compile.
            CompileEventHandler during = (s, e) => seen.Add(string.Join(",", manager.ProvidedAttributes.Select(a => a.Name)));
            SystemInstances.LanguageModelMgr.BeforeCompile += during;
            // The finally block removes the handler, so later tests sharing the language model do
            // not keep appending to seen.
            try
            {
                Run("generate-code", ModuleApp);
                Run("generate-code", App);
            }
            finally
            {
                SystemInstances.LanguageModelMgr.BeforeCompile -= during;
            }
            // The module's compile sees both of its attributes; the drive's application, compiled
            // second, sees none and yields the empty string.
            Assert.Equal(new[] { "fast_access,no_init_retain", "" }, seen);
            // After the compiles, the provider again lists both names, in this order.
            Assert.Equal(new[] { "fast_access", "no_init_retain" }, manager.ProvidedAttributes.Select(a => a.Name));
        }

        [Fact]
        public void TheDrivesLogicApplicationAndTasksComeThroughTheFactories()
        {
            // The description's functional child, the PLC logic, adds the application, which gets its task configuration.
            Project();
            // Each node is checked for the concrete type its factory produced.
            Assert.IsType<DupPlcLogicObject>(Obj<object>("Drive/Plc Logic"));
            Assert.IsType<DupApplicationObject>(Obj<object>(App));
            Assert.IsType<DupTaskConfigObject>(Obj<object>(Tasks));

            // The task wizard offers the description's tasks: the clock task gets its definition and interval, and a new POU it calls.
            Run("add-object", DupTaskFactory, Tasks, "Clock");
            var clock = Obj<IDupTaskObject>(Tasks + "/Clock");
            Assert.Equal("ClockTask", clock.CTTaskDefinition.InternalName);
            Assert.Equal("t#8ms", clock.Interval);
            Assert.Equal("Clock", Assert.Single(clock.POUs).Name);
            Assert.IsAssignableFrom<IPOUObject>(Obj<object>(App + "/Clock"));
            // The Clock POU's link is expected to be always enabled in the application.
            Assert.True(DeviceHelper.IsLinkAlwaysEnabled(Obj<IApplicationObject>(App), "Clock"));
            Run("add-object", DupTaskFactory, Tasks, "Background");
            Assert.Equal(CTKindOfTask.Background, Obj<IDupTaskObject>(Tasks + "/Background").CTTaskDefinition.CTKindOfTask);

            // Each supported task once, one application a logic.
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("add-object", DupTaskFactory, Tasks, "Third"));
            // Adding a third task to the drive throws InvalidOperationException, and so does
            // adding a second application under the same PLC logic.
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("add-object", DupApplicationFactory, "Drive/Plc Logic", "Second"));

            // An applications module has its own logic and application, with the host's task configuration.
            Run("import-device-description", "-", Data("module.devdesc.xml"));
            // The module uses a different identification from the drive, so it gets its own
            // description.
            Run("add-object", DeviceFactory, "-", "Module", "4096", "1060 0320", "1.0.0.0");
            // The module's application and task configuration are the host's types, unlike the
            // drive's Dup types.
            Assert.IsType<NgaApplicationObject>(Obj<object>(ModuleApp));
            Assert.IsType<TaskConfigObject>(Obj<object>(ModuleApp + "/TaskConfiguration"));

            // The plug-in's "Add Object" list of the selected task configuration offers the host's task (the module's task factory replaces it).
            Run("select", ModuleApp + "/TaskConfiguration");
            // The command is looked up by Guid and cast to IListCommand to read its subcommands;
            // run-command uses the same Guid later with index "0".
            var addObject = (IListCommand)SystemInstances.Engine.CommandManager.GetCommand(new Guid("{A960311A-5FD0-4DB6-8368-BD1CAF82E967}"));
            Assert.True(addObject.Enabled);
            // "Task..." is the only entry, so subcommand index 0 picks it.
            Assert.Equal(new[] { "Task..." }, addObject.Subcommands);
        }

        [Fact]
        public void TheTasksRefactoringTextGivesItsLinesFromTheirMarginColumn()
        {
            // A task's POU call is one line of the text, its name after a 2-column margin: a whole line, and a word, start there.
            var task = new NgaTaskObject();
            IPouObject pou = task.CreatePOU("Motion");
            task.POUs.Add(pou);
            var text = new CTTaskObjectRefactoringTextProvider(task);
            foreach (bool bWord in new[] { false, true })
            {
                // Column 5 falls inside "Motion", which starts at column 2 after the margin; both
                // modes move position back to column 2.
                long position = _3S.ElreVia.Utilities.PositionHelper.CombinePosition(pou.Id, 5);
                int length = 0;
                Assert.Equal("Motion", text.GetContentString(ref position, ref length, bWord));
                Assert.Equal(_3S.ElreVia.Utilities.PositionHelper.CombinePosition(pou.Id, 2), position);
            }
        }

        /// <summary>The user answers the next "Add" dialog: the POU name, then OK; the dialog's result is added to the list (None: it stays open, and is then cancelled).</summary>
        private static void AnswerAddDialog(string pouName, List<DialogResult> results)
        {
            // Declared null first so the lambda can refer to itself and unsubscribe.
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                // Until a visible modal form exists, the handler returns and waits for the next
                // idle.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                    return;
                // Unsubscribing first means each call answers exactly one dialog.
                Application.Idle -= idle;
                // Find searches child controls recursively; indexing [0] throws if the named
                // control is missing.
                dialog.Controls.Find("_pouNameTextBox", true)[0].Text = pouName;
                ((Button)dialog.Controls.Find("_openButton", true)[0]).PerformClick();
                // A result of None after the click means the dialog refused the input and stayed
                // open.
                results.Add(dialog.DialogResult);
                // Closing the refused dialog lets its ShowDialog return, so the command run that
                // opened it finishes.
                if (dialog.DialogResult == DialogResult.None)
                    dialog.Close();
            };
            // Application.Idle also fires while the modal dialog's message loop runs, so the
            // handler must be registered before run-command opens the dialog.
            Application.Idle += idle;
        }

        [Fact]
        public void TheAddObjectListAddsTheModulesTaskThroughItsDialog()
        {
            // This project holds only the module, with no drive.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Apps");
            Run("import-device-description", "-", Data("module.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Module", "4096", "1060 0320", "1.0.0.0");
            Run("select", ModuleApp + "/TaskConfiguration");

            // An empty POU name is refused: the dialog stays open and nothing is added; a valid one adds the task and its POU.
            var results = new List<DialogResult>();
            AnswerAddDialog("", results);
            // Index "0" runs the "Task..." subcommand, which opens the dialog answered above.
            Run("run-command", "A960311A-5FD0-4DB6-8368-BD1CAF82E967", "0");
            // After the refused empty name, the task configuration still has no children.
            Assert.Empty(HostRunner.Program.Find(ModuleApp + "/TaskConfiguration").SubObjectGuids);
            AnswerAddDialog("Motion", results);
            Run("run-command", "A960311A-5FD0-4DB6-8368-BD1CAF82E967", "0");
            // One result per dialog, in order: the refusal, then the accepted name.
            Assert.Equal(new[] { DialogResult.None, DialogResult.OK }, results.ToArray());
            // The task is named MainTask, while the POU takes the typed name.
            Assert.IsType<NgaTaskObject>(Obj<object>(ModuleApp + "/TaskConfiguration/MainTask"));
            Assert.IsAssignableFrom<IPOUObject>(Obj<object>(ModuleApp + "/Motion"));
        }

        [Fact]
        public void TheTasksKeepTheirAllowEmptySettingWhenTheProjectIsSavedAndOpened()
        {
            // A drive's task and an applications module's task, set not to allow an empty code object, keep that in the saved project.
            Project();
            Run("add-object", DupTaskFactory, Tasks, "Clock");
            Run("import-device-description", "-", Data("module.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Module", "4096", "1060 0320", "1.0.0.0");
            // The module's task is made by the create verb, while the drive's comes from its own
            // task factory.
            Run("create", "E691EAAE-68EA-4A6F-BAF4-1CF457572A2F", ModuleApp + "/TaskConfiguration", "MainTask");
            string[] tasks = { Tasks + "/Clock", ModuleApp + "/TaskConfiguration/MainTask" };
            foreach (string task in tasks)
            {
                // The object is fetched for modification, changed and written back with SetObject,
                // so the change reaches the project before it is saved.
                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find(task).ObjectGuid);
                ((ITaskObject6)mo.Object).AllowEmpty = false;
                SystemInstances.ObjectMgr.SetObject(mo, true, null);
            }
            // Saving here and reopening from the same path means the final check reads objects
            // loaded from disk.
            Run("run-command", "0E1415D3-E28C-46ec-93B1-10A1D470F9DF");
            Run("open-project", SystemInstances.Engine.Projects.PrimaryProject.Path);
            Assert.Equal(new[] { false, false }, tasks.Select(t => Obj<ITaskObject6>(t).AllowEmpty));
        }

        [Fact]
        public void TheTaskDialogOfAnAddedModuleGivesItsFirstCyclicTaskAnInterval()
        {
            // The dialog checks the module's first task when it opens; a cyclic one gets its interval editor, whose interval OK gives.
            string file = Path.Combine(Path.GetTempPath(), "apps_cyclic.devdesc.xml");
            // Copies the module description with a new identification, so it does not collide with
            // the original, and with the cyclic type value rewritten.
            File.WriteAllText(file, File.ReadAllText(Data("module.devdesc.xml")).Replace("1060 0320", "1060 0321").Replace("type=\"Cyclic\"", "type=\"CT_TASK_CYCLIC\""));
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Apps");
            Run("import-device-description", "-", file);
            Run("add-object", DeviceFactory, "-", "Module", "4096", "1060 0321", "1.0.0.0");
            // The file is deleted only after the device has been added from it.
            File.Delete(file);
            using (var form = new FenveZa.Elrevia.Plugins.ApplicationsProgramming.Common_Controls.TaskSelectionForm(Obj<IDeviceObject>("Module")))
            {
                // Clicking OK once the form is shown lets ShowDialog return without a user.
                form.Shown += (sender, e) => ((Button)form.Controls.Find("_okButton", true)[0]).PerformClick();
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                // Value may be null, so the null-conditional turns a missing interval into a
                // failed comparison rather than an exception.
                Assert.Equal("t#10ms", form.TasksToCreate.Single().Value?.ToString());
            }
        }

        [Fact]
        public void TheBootApplicationHoldsTheProxyAndTheCodeOfTheClockTask()
        {
            Project();
            ClockTask();
            var generator = ComponentManager.Singleton.GetSystemInstance<IDupExeCodeGenerator>();
            Guid drive = HostRunner.Program.Find("Drive").ObjectGuid, pou = HostRunner.Program.Find(App + "/Clock").ObjectGuid;
            string file = Path.Combine(Path.GetTempPath(), "apps_drive.app");
            // On success, CreateBootApplication returns the path it wrote.
            Assert.Equal(file, generator.CreateBootApplication(Obj<IDeviceObject>("Drive"), Obj<IApplicationObject>(App), file));

            // The drive-service proxy of the description, then the code of the POU the clock task calls.
            byte[] image = File.ReadAllBytes(file);
            // The compile context is cast to ICompileContext10 to reach the compiled POU, whose
            // code bytes are written into a memory stream.
            var context = (ICompileContext10)SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find(App).ObjectGuid);
            var code = new MemoryStream();
            context.GetCompiledPOU(pou).CompiledCode.GetCode(new BinaryWriter(code));
            // Finds the ASCII text of the drive-service proxy in the image.
            int nProxy = IndexOf(image, System.Text.Encoding.ASCII.GetBytes("Stand-in drive service proxy"));
            // The proxy must be found, and not at offset 0, and the POU's code must lie after it.
            Assert.True(nProxy > 0 && IndexOf(image, code.ToArray()) > nProxy);
            // The last generation result is kept per drive and looked up by the drive's Guid.
            IDupExeCodeInfo info = generator.GetLastCodeGenerationResult(drive);
            Assert.True(info.SuccessfulBuild);
            Assert.Equal("Clock", info.CyclicPouName);
            Assert.Equal("Clock", Assert.Single(info.CompiledPous).Key);

            // A file that cannot be created is named in the error.
            string missing = Path.Combine(Path.GetTempPath(), "apps_missing", "drive.app");
            // The path lies in a folder the test never creates; the call returns null, and the
            // error message names the path followed by a space.
            Assert.Null(generator.CreateBootApplication(Obj<IDeviceObject>("Drive"), Obj<IApplicationObject>(App), missing));
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(null), m => m.Text.StartsWith("Error creating file " + missing + " "));

            // A clock interval that is no multiple of the task's resolution (4 ms) is refused: no file.
            IMetaObject task = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find(Tasks + "/Clock").ObjectGuid);
            ((ITaskObject)task.Object).Interval = "t#6ms";
            // 6 ms is no multiple of 4 ms, while the default 8 ms is.
            SystemInstances.ObjectMgr.SetObject(task, true, null);
            Assert.Null(generator.CreateBootApplication(Obj<IDeviceObject>("Drive"), Obj<IApplicationObject>(App), file));
            // No file is expected at this path after the refused build, even though the first call
            // wrote one there.
            Assert.False(File.Exists(file));
            Assert.False(generator.GetLastCodeGenerationResult(drive).SuccessfulBuild);
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(null), m => m.Text.Contains("multiples of 4ms"));
        }

        [Fact]
        public void TheDeviceEditorShowsTheDrivePropertiesPageAndKeepsTheProgramProtection()
        {
            Project();
            // Opens the device editor and returns its connector editors together with the frame
            // and the form.
            List<IConnectorEditor> editors = HostRunner.HostVerbs.OpenDeviceEditor("Drive", out ConnectorEditorFrame frame, out System.Windows.Forms.Form form);
            var page = Assert.IsType<GT8DrivePropertiesPage>(editors.Single());
            Assert.Equal("Drive Properties", form.Controls.OfType<System.Windows.Forms.TabControl>().Single().TabPages.Cast<System.Windows.Forms.TabPage>().Single().Text);
            // Ticking the checkbox changes only the page; frame.Save, before the form closes,
            // writes it to the device.
            page.Controls.Find("_DupProtectionEnabledCheckBox", true).OfType<System.Windows.Forms.CheckBox>().Single().Checked = true;
            frame.Save();
            form.Close();
            // The property is read back by its TypeGuid from a fresh read of the drive.
            Assert.True(((GT8DriveProperty)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive").ObjectGuid).GetProperty(GT8DriveProperty.TypeGuid)).DupProtectionEnabled);
        }

        [Fact]
        public void TheFastAccessListEditorShowsTheStoredEntriesWhenItOpens()
        {
            string file = Path.Combine(Path.GetTempPath(), "apps_fast.xml");
            // Builds one list entry as XML; the doubled braces in the interpolated string give
            // literal braces around the Guid.
            string entry(int menu, int parameter) => $"<Item Type=\"{{4E642B02-4968-4207-9513-74A7F98ADDC9}}\"><Field Key=\"Menu\">{menu}</Field><Field Key=\"Parameter\">{parameter}</Field></Item>";
            // A minimal project nests the fast-access list under an application under a PLC, with
            // two stored entries.
            File.WriteAllText(file, "<Project><Object Name=\"PLC\" Type=\"{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}\"><Object Name=\"App\" Type=\"{639B491F-5557-464C-AF91-1471BAC9F549}\">"
                + "<Object Name=\"FastList\" Type=\"{4479596E-7729-4A92-8650-DE21AB83588E}\"><Field Key=\"Parameters\">" + entry(3, 12) + entry(18, 2) + "</Field></Object></Object></Object></Project>");
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("open-project", file);
            Run("open-editor", "FastList");
            // Entries show as M plus a two-digit menu and P plus a three-digit parameter: menu 3
            // with parameter 12 gives "M03.P012", and 18 with 2 gives "M18.P002".
            Assert.Equal(new[] { "M03.P012", "M18.P002" }, SystemInstances.Engine.Frame.ActiveView.Control.Controls.OfType<System.Windows.Forms.ListBox>().Single().Items.Cast<object>().Select(i => i.ToString()));
            File.Delete(file);
        }

        [Fact]
        public void TheSourceInTheBootImageMakesTheApplicationAgainThroughPLCopenXML()
        {
            // The drive keeps the application's source (PLCopen XML, the task in its own form) in its boot image.
            Project();
            ClockTask();
            Run("active-application", App);
            IMetaObject drive = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("Drive").ObjectGuid);
            // SourceCodeTransfer on the drive's property is what puts the source into the boot
            // image written next.
            drive.AddProperty(new GT8DriveProperty { SourceCodeTransfer = true });
            SystemInstances.ObjectMgr.SetObject(drive, true, null);
            string file = Path.Combine(Path.GetTempPath(), "apps_source.app");
            ComponentManager.Singleton.GetSystemInstance<IDupExeCodeGenerator>().CreateBootApplication(Obj<IDeviceObject>("Drive"), Obj<IApplicationObject>(App), file);
            string xml = Path.Combine(Path.GetTempPath(), "apps_source.xml");
            // The export shows the task in its own form, as a DUPTaskObject element carrying its
            // interval.
            Run("export-plcopen", App, xml);
            Assert.Contains("<DUPTaskObject Interval=\"t#8ms\"", File.ReadAllText(xml));
            File.Delete(xml);

            // A new project's drive gets the clock task (its own import) and the POU it calls from the image.
            Project();
            var importer = ComponentManager.Singleton.CreateInstance<FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer.ISourceCodeImporter>(new Guid("{35192C6A-F1E2-411D-9EC7-E7EA7E30E420}"));
            // The importer reads the whole boot file and fills the new project's drive.
            Assert.True(importer.ImportToDevice(HostRunner.Program.Project, Obj<IDeviceObject>("Drive"), File.ReadAllBytes(file)));
            var clock = Obj<IDupTaskObject>(Tasks + "/Clock");
            // Compares interval and POU name together as one tuple.
            Assert.Equal(("t#8ms", "Clock"), (clock.Interval, Assert.Single(clock.POUs).Name));
            Assert.IsAssignableFrom<IPOUObject>(Obj<object>(App + "/Clock"));
            File.Delete(file);
        }

        [Fact]
        public void TheHostsBuildCommandsRunThroughThePluginsOverrides()
        {
            // A drive user program's boot application is the plug-in's image, written where the command says.
            Project();
            ClockTask();
            Run("active-application", App);
            string file = Path.Combine(Path.GetTempPath(), "apps_command.app");
            // Deleting first means File.Exists afterwards proves the command wrote the file.
            File.Delete(file);
            // The application argument carries a project path in braces.
            Run("run-command", CreateBootApp, "application={" + App + "}", "path=" + file);
            Assert.True(File.Exists(file));

            // Generate Code of an applications module is the host's own code generation.
            Run("import-device-description", "-", Data("module.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Module", "4096", "1060 0320", "1.0.0.0");
            // The module needs its own memory layout before its compile.
            Memory("Module");
            Run("compile", Arm, Data("clock.st"), ModuleApp);
            var generated = new List<Guid>();
            CompileEventHandler handler = (sender, e) => generated.Add(e.ApplicationGuid);
            // The cast to ILanguageModelManager15 exposes AfterGenerateCode; the handler records
            // the Guid of each application generated.
            var languageModel = (ILanguageModelManager15)SystemInstances.LanguageModelMgr;
            languageModel.AfterGenerateCode += handler;
            try
            {
                Run("run-command", GenerateCode, "--applicationGuid={" + ModuleApp + "}");
            }
            finally
            {
                languageModel.AfterGenerateCode -= handler;
            }
            // Exactly one code generation, for the module's application.
            Assert.Equal(new[] { HostRunner.Program.Find(ModuleApp).ObjectGuid }, generated);

            // The module's boot application offline: the host streams the compiled code into Application.app, merged into the file asked for.
            string folder = Path.Combine(Path.GetTempPath(), "apps_module_boot");
            Directory.CreateDirectory(folder);
            // The module's boot application is written to module.uba, while Application.app lands
            // in the same folder.
            Run("run-command", CreateBootApp, "application={" + ModuleApp + "}", "path=" + Path.Combine(folder, "module.uba"));
            // Only the byte length of Application.app is checked.
            Assert.Equal(40, new FileInfo(Path.Combine(folder, "Application.app")).Length);
            Assert.True(File.Exists(Path.Combine(folder, "module.uba")));
            // Removes the folder and everything in it.
            Directory.Delete(folder, true);

            // The module's memory check before a download: the build's areas fit the device's memory layout.
            Assert.True(ComponentManager.Singleton.GetSystemInstance<INgaMemoryAreaChecker>().CheckMemoryAreas(HostRunner.Program.Find(ModuleApp).ObjectGuid));

            // The host's command, as the menus get it, is the plug-in's: with the host's name, checking its argument.
            ICommand command = SystemInstances.Engine.CommandManager.GetCommand(HostGenerateCode);
            // The command fetched by the host's Guid carries the host's name.
            Assert.Equal("Generate Code", command.Name);
            // A raw Guid under --application, instead of --applicationGuid with a braced path, is
            // refused with BatchWrongArgumentTypeException.
            Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "--application=" + HostRunner.Program.Find(ModuleApp).ObjectGuid }));
        }
    }
}

/*
 * Tests of the product's customisation of the host, each run through the host's engine, option
 * storage, command manager and component manager as the host itself would reach them. Many tests
 * change shared global state: the engine's frame, APEnvironment.InCanaryMode, option keys, the
 * version selection mode, Console.Error and static fields of the nested probe types. Each of these
 * is restored in a finally block or by a later write, because every test in the "Host" collection
 * shares one host. WithoutUi and MessagesWindow switch between running with no main frame and with
 * one. Whether a message dialog is shown depends on which of the two a test is in.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.VersionCompatibilityManager;
using FenveZa.Elrevia.Customisation;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.Elrevia.Customisation.OperationMonitor;
using FenveZa.Elrevia.Customisation.Update;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using HostRunner;
using Xunit;
using CommonResources = FenveZa.MachineControlStudio.Common.Properties.Resources;

namespace ElreVia.Tests
{
    /// <summary>027: the product's customisation of the host, reached as the host reaches it.</summary>
    [Collection("Host")]
    public class CustomisationTests
    {
        /// <summary>
        /// Factory id passed to HostVerbs.OpenView; the cast in MessagesWindow shows the view it
        /// yields is a MessageView. The snapshot test also opens it through the "open-view" verb.
        /// </summary>
        private static readonly Guid MessageViewFactory = new Guid("{0B2F5D6E-8A93-4C17-B5E4-2D7A9C31F608}");
        /// <summary>
        /// Type id of the getting-started command, created directly by CreateInstance and also run
        /// through HostVerbs.RunCommand by the same id.
        /// </summary>
        private static readonly Guid GettingStartedGuide = new Guid("{81B511D4-54A9-401E-8911-DC438FE69313}");
        /// <summary>
        /// Option key holding the new-project locations; the OEM lookup path is built as "Options/"
        /// + this key + "/NewProjectLocations".
        /// </summary>
        private const string OpenProjectKey = "{A45C4DEC-304A-491c-BB07-0413896AA152}";

        /// <summary>
        /// Read anew on each access from the current engine; the cast throws if the engine does not
        /// implement IEngine10.
        /// </summary>
        private static IOEMCustomization Oem => ((IEngine10)SystemInstances.Engine).OEMCustomization;

        /// <summary>
        /// Minimal IMessage for adding to the message storage: handle 0, an empty object guid and
        /// zero position and length, so only severity and text differ. The messages window lists
        /// such a message as "Severity: Text".
        /// </summary>
        private class Message : IMessage
        {
            public Message(Severity severity, string text)
            {
                Severity = severity;
                Text = text;
            }

            public int ProjectHandle => 0;
            public Guid ObjectGuid => Guid.Empty;
            public long Position => 0;
            public short PositionOffset => 0;
            public short Length => 0;
            public string Text { get; }
            public Severity Severity { get; }
        }

        /// <summary>A command that notes what the operation manager tracks while it runs.</summary>
        [TypeGuid("{5E0C1A7B-93D2-4F68-A1B4-C7E2D9F03A51}")]
        public class ProbeCommand : IStandardCommand
        {
            /// <summary>
            /// Same value as the TypeGuid attribute, so the id the test runs the command by matches
            /// the key the operation manager tracks it under.
            /// </summary>
            public static readonly Guid Guid = new Guid("{5E0C1A7B-93D2-4F68-A1B4-C7E2D9F03A51}");
            /// <summary>
            /// Static so the test can read what ExecuteBatch saw after the command has finished;
            /// null when the manager did not list this command as executing.
            /// </summary>
            public static string[] TrackedArguments;

            public void AddedToUI() { }
            public void RemovedFromUI() { }
            public string[] BatchCommand => new[] { "probe" };
            public Guid Category => Guid.Empty;
            public string Name => "Probe";
            public string Description => Name;
            public string ToolTipText => Name;
            public Icon SmallIcon => null;
            public Icon LargeIcon => null;
            public bool Enabled => true;
            public bool IsVisible(bool bContextMenu) => true;
            public string[] CreateBatchArguments() => new string[0];

            public void ExecuteBatch(string[] arguments)
            {
                IOperationManager manager = APEnvironment.OperationManager;
                // Read while the command is still running, the only time ExecutingBatchCommands
                // holds an entry for it; the test checks afterwards that the entry is gone.
                TrackedArguments = manager.ExecutingCommands.Contains(Guid) ? manager.ExecutingBatchCommands[Guid] : null;
            }
        }

        /// <summary>Runs the action as the program without a user interface does (no main frame).</summary>
        private static T WithoutUi<T>(Func<T> action)
        {
            // Saves the engine's frame so it can be put back; with Frame null the host behaves as
            // it does without a user interface.
            var engine = SystemInstances.Engine;
            var frame = engine.Frame;
            engine.Frame = null;
            try
            {
                return action();
            }
            finally
            {
                // Restores the frame even when the action throws, so later tests in the shared
                // host still have their main window.
                engine.Frame = frame;
            }
        }

        /// <summary>The main window with the messages window in it (the frame is made once and reports the UI ready).</summary>
        private static _3S.ElreVia.MessageView.MessageView MessagesWindow() =>
            (_3S.ElreVia.MessageView.MessageView)HostVerbs.OpenView(MessageViewFactory, out Form _);

        [Fact]
        public void OemValuesAnswerTheHostsQuestions()
        {
            // The project name gives the caption "Line.project - " + application name; SetDirty
            // below adds the "*" after ".project".
            Program.Run("new-project", "Line");
            // A new project is unchanged, with nothing to undo; a change marks it.
            Assert.Equal("Line.project - " + CommonResources.ApplicationName, Oem.GetValue("Frame", "Caption"));
            Assert.False(SystemInstances.ObjectMgr.GetUndoManager(SystemInstances.Engine.Projects.PrimaryProject.Handle).CanUndo);
            SystemInstances.Engine.Projects.PrimaryProject.SetDirty();
            Assert.Equal("Line.project* - " + CommonResources.ApplicationName, Oem.GetValue("Frame", "Caption"));
            Assert.IsType<Icon>(Oem.GetValue(null, "Icon"));
            Assert.Equal(true, Oem.GetValue("TaskConfigObject", "ProhibitAutomaticTaskGeneration"));
            Assert.Equal(true, Oem.GetValue("ProjectInspection", "DisableProjectInspection"));
            // HasValue is false for keys the customisation does not answer, so the host falls back
            // to its own behaviour for them.
            Assert.False(Oem.HasValue("Frame", "Title"));
            Assert.False(Oem.HasValue("OptionStorage", "Other/NewProjectLocations"));

            // The new-project locations: a default list once, then the list the user keeps.
            string key = "Options/" + OpenProjectKey + "/NewProjectLocations";
            // With the stored key removed, the customisation supplies its default list: a single
            // folder ending in manufacturer\application.
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).DeleteSubKey(OpenProjectKey);
            var locations = (ArrayList)Oem.GetValue("OptionStorage", key);
            Assert.EndsWith(Path.Combine(CommonResources.ManufacturerName, CommonResources.ApplicationName), (string)Assert.Single(locations));
            // Once a list is stored under LocalMachine it is returned as stored, e.g.
            // ["/projects"], and the default is no longer used.
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(OpenProjectKey)["NewProjectLocations"] = new ArrayList { "/projects" };
            Assert.Equal(new ArrayList { "/projects" }, Oem.GetValue("OptionStorage", key));
        }

        [Fact]
        public void AboutBoxListsThePlugInsWithTheirVersions()
        {
            // Each GetValue call builds a new dialog; the using block disposes it.
            using (var about = (Form)Oem.GetValue(null, "AboutDialog"))
            {
                about.Show();
                // Showing the form and pumping messages lets its load handling run before the list
                // view is read.
                Application.DoEvents();
                var components = about.GetField<ListView>("componentsListView");
                ListViewItem item = components.Items.Cast<ListViewItem>().Single(i => i.Text == "FenveZa.Elrevia.Customisation");
                // The second column holds the assembly version; the first holds the assembly name
                // used to find the row.
                Assert.Equal("1.9.2.0", item.SubItems[1].Text);
                Assert.Contains(components.Items.Cast<ListViewItem>(), i => i.Text == "FenveZa.MachineControlStudio.Common");
                Assert.Equal("About Machine Control Studio", about.Text);
                about.Close();
            }
        }

        [Fact]
        public void MessageDialogsAreShownOnlyWithAUserInterface()
        {
            IMessageDialogManager manager = APEnvironment.MessageDialogManager;
            Assert.IsType<MessageDialogManager>(manager);
            // The APEnvironment accessor and the component manager return one shared instance.
            Assert.Same(ComponentManager.Singleton.GetSystemInstance<IMessageDialogManager>(), manager);

            // Without a user interface: the stored answer (none) and no storage-format question.
            Assert.Equal(MessageDialogResult.None, WithoutUi(() => manager.ShowDialog(new CTUpdateStorageFormatMessageDialog(true))));
            Assert.False(WithoutUi(() => Oem.HasValue("FileCommands", "LossOfDataWarningBehavior2")));

            // With one: the task dialog answers with its first button (Yes), which the storage-format question turns into 0.
            MessagesWindow();
            // MessagesWindow created the main frame, so the dialog is now shown instead of
            // answered silently.
            Assert.Equal(MessageDialogResult.Yes, manager.ShowDialog(new CTUpdateStorageFormatMessageDialog(true)));
            Assert.Equal(0, Oem.GetValue("FileCommands", "LossOfDataWarningBehavior2"));

            // In canary mode nothing is shown either.
            APEnvironment.InCanaryMode = true;
            try
            {
                // Even with a frame present, canary mode answers None. The mode is switched off in
                // finally because it is global.
                Assert.Equal(MessageDialogResult.None, manager.ShowDialog(new CTUpdateStorageFormatMessageDialog(true)));
            }
            finally
            {
                APEnvironment.InCanaryMode = false;
            }
        }

        [Fact]
        public void AHiddenDialogAnswersWithTheAnswerChosenOnTheOptionsPage()
        {
            MessagesWindow();
            // Option editor created by type id; its page is rebuilt on each Edit call and saved to
            // the User root.
            var editor = (IOptionEditor)ComponentManager.Singleton.CreateInstance(new Guid("{54986AEE-1476-4567-91DE-9B095DC7C842}"));
            Assert.Equal(OptionRoot.User, editor.OptionRoot);
            // Finds the row of the "Close existing project" prompt in the page's dialog list by
            // its text.
            ListViewItem Item(Control page) => page.GetField<ListView>("listViewDialogs").Items.Cast<ListViewItem>().Single(i => i.Text == "Close existing project");
            // Builds the page in a fresh form, sets the row's check box to show, and saves through
            // the editor. The form is disposed before returning.
            void Edit(bool show)
            {
                using (var form = new Form())
                {
                    Control page = editor.CreateControl();
                    form.Controls.Add(page);
                    form.Show();
                    Application.DoEvents();
                    Assert.Equal("Project Operations", Item(page).Group.Header);
                    // Hiding a prompt asks for the answer it will give from then on (the task dialog's first button).
                    Item(page).Checked = show;
                    // An unchecked (hidden) row shows the answer it will give, "Yes"; a checked
                    // row shows no answer.
                    Assert.Equal(show ? string.Empty : "Yes", Item(page).SubItems[1].Text);
                    string message = null;
                    Control failed = null;
                    // Save reports success and leaves the message and failed control untouched.
                    Assert.True(editor.Save(page, ref message, ref failed));
                }
            }

            Edit(false);
            var error = new StringWriter();
            TextWriter oldError = Console.Error;
            // Console.Error is captured because the test takes the dialog's title on standard
            // error as the sign that the dialog was shown; it is restored in finally.
            Console.SetError(error);
            try
            {
                // With the prompt hidden, the dialog answers Yes without writing its title.
                Assert.Equal(MessageDialogResult.Yes, APEnvironment.MessageDialogManager.ShowDialog(new DragOpenMessageDialogue()));
                Assert.DoesNotContain("Close existing project", error.ToString());
                Edit(true);
                APEnvironment.MessageDialogManager.ShowDialog(new DragOpenMessageDialogue());
                Assert.Contains("Close existing project", error.ToString());
            }
            finally
            {
                Console.SetError(oldError);
            }
        }

        [Fact]
        public void InCanaryModeProjectsOpenWithoutVersionPrompts()
        {
            var versions = (VersionCompatibilityManager)ComponentManager.Singleton.GetSystemInstance<IVersionCompatibilityManager>();
            // Created here so OnAllSystemInstancesAvailable can be run again after canary mode is
            // switched on; at host start it found the mode off and left the version manager at
            // Prompt.
            var canary = (ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("{0923C5A5-DD07-4FC4-B68D-17DCB39A4810}"));
            // Started without the canary switch, the manager changed nothing.
            Program.Run("new-project", "Plain");
            Assert.Equal(VersionSelectionMode.Prompt, versions.VersionSelectionMode);
            APEnvironment.InCanaryMode = true;
            try
            {
                canary.OnAllSystemInstancesAvailable();
                Program.Run("new-project", "Canary");
                Assert.Equal(VersionSelectionMode.IgnoreAlways, versions.VersionSelectionMode);
            }
            finally
            {
                APEnvironment.InCanaryMode = false;
                // Puts the mode back to Prompt, since the version manager is shared by all later
                // tests.
                versions.SetVersionSelectionMode(VersionSelectionMode.Prompt);
            }
        }

        [Fact]
        public void TheOperationManagerTracksTheCommandsThatRun()
        {
            IOperationManager manager = APEnvironment.OperationManager;
            Assert.Same(ComponentManager.Singleton.GetSystemInstance<IOperationManager>(), manager);
            // RunCommand returns 0 for a command that completes; "a" and "b" are the batch
            // arguments ProbeCommand records.
            Assert.Equal(0, HostVerbs.RunCommand(ProbeCommand.Guid, new[] { "a", "b" }));
            Assert.Equal(new[] { "a", "b" }, ProbeCommand.TrackedArguments);
            // After the command ends, the manager no longer tracks it.
            Assert.DoesNotContain(ProbeCommand.Guid, manager.ExecutingCommands);
            Assert.False(manager.IsImportingPLCopenXML);
            // A comms error with no progress panel open changes nothing.
            manager.CommsError(true);
        }

        [Fact]
        public void TheMessagesWindowIsRefreshedWhenAListedMessageIsRemoved()
        {
            var view = MessagesWindow();
            // Both warnings go into the same category; only the "missing" one is removed as it
            // arrives.
            IMessageCategory category = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{B0ACDE07-CD41-48EC-9A96-6C1D1302B936}"));
            const string missing = "Device description for '<Empty>' is missing";
            SystemInstances.MessageStorage.AddMessage(category, new Message(Severity.Warning, missing));
            SystemInstances.MessageStorage.AddMessage(category, new Message(Severity.Warning, "Slow cycle"));

            // 016's monitor removes the message of the missing description as soon as it comes, and the
            // list does not show it; another removal leaves the list as it was.
            Application.DoEvents();
            Assert.DoesNotContain("Warning: " + missing, view.Lines);
            Assert.Contains("Warning: Slow cycle", view.Lines);
            // Removing a message that is already listed does not refresh the list, so the line is
            // still shown below.
            SystemInstances.MessageStorage.RemoveMessages(category, m => m.Text == "Slow cycle");
            Application.DoEvents();
            Assert.Contains("Warning: Slow cycle", view.Lines);
        }

        [Fact]
        public void UpgradeStepsRunForEachNewVersionOfTheUser()
        {
            // Option key of the upgrade manager; deleting its User subkey leaves this user with no
            // stored version.
            const string manager = "{E9D23496-4E00-44E4-B273-A316C55B3D48}";
            IOptionStorage options = SystemInstances.OptionStorage;
            options.GetRootKey(OptionRoot.User).DeleteSubKey(manager);
            // Another user of the machine already ran this version.
            options.GetRootKey(OptionRoot.Application).CreateSubKey(manager)["LastVersion"] = "1.9.2.0";
            IOptionKey vendor = options.GetRootKey(OptionRoot.UserPerDevice).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}");
            vendor["SelectedVendor"] = "FenveZa";
            IOptionKey coding = options.GetRootKey(OptionRoot.UserPerDevice).CreateSubKey("{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}");
            coding["EnableShowSystemSymbols"] = false;
            // Deleting the value lets the check below show that an upgrade step wrote
            // ShowAllInstanceVars as true.
            coding.DeleteValue("ShowAllInstanceVars");

            ((IEngine7)SystemInstances.Engine).ReportConsoleReady();
            // The vendor value "FenveZa" was rewritten by a step, while EnableShowSystemSymbols
            // keeps the false set above.
            Assert.Equal("Braranex FenveZa", vendor["SelectedVendor"]);
            Assert.Equal(false, coding["EnableShowSystemSymbols"]);
            Assert.Equal(true, coding["ShowAllInstanceVars"]);
            Assert.Equal("1.9.2.0", options.GetRootKey(OptionRoot.User).OpenSubKey(manager)["LastVersion"]);

            // Once per version: the next start changes nothing.
            vendor["SelectedVendor"] = "FenveZa";
            ((IEngine7)SystemInstances.Engine).ReportConsoleReady();
            Assert.Equal("FenveZa", vendor["SelectedVendor"]);
        }

        /// <summary>An upgrade step of 1.9.2.0 that fails while <see cref="Fail"/> is set.</summary>
        [TypeGuid("{3C8E5A21-7F04-4B9D-A6E2-91D0B47C5F18}")]
        public class FailingUpgrade : IVersionUpgradeActivity
        {
            /// <summary>
            /// Static switch read by PerformActivity; the test sets it for one ReportConsoleReady
            /// call and clears it in finally.
            /// </summary>
            public static bool Fail;

            public Version ActivationVersion => new Version(1, 9, 2, 0);

            public bool IsUserScoped => true;

            public void PerformActivity()
            {
                if (Fail)
                    throw new InvalidOperationException("Upgrade failed");
            }
        }

        /// <summary>A failed step of a new version keeps the version stored before, so only that version's steps run again.</summary>
        [Fact]
        public void AFailedUpgradeStepKeepsTheVersionStoredBefore()
        {
            const string manager = "{E9D23496-4E00-44E4-B273-A316C55B3D48}";
            IOptionStorage options = SystemInstances.OptionStorage;
            options.GetRootKey(OptionRoot.User).CreateSubKey(manager)["LastVersion"] = "1.9.1.0";
            options.GetRootKey(OptionRoot.Application).CreateSubKey(manager)["LastVersion"] = "1.9.1.0";
            FailingUpgrade.Fail = true;
            try
            {
                ((IEngine7)SystemInstances.Engine).ReportConsoleReady();
            }
            finally
            {
                FailingUpgrade.Fail = false;
            }
            Assert.Equal("1.9.1.0", options.GetRootKey(OptionRoot.User).OpenSubKey(manager)["LastVersion"]);
            Assert.Equal("1.9.1.0", options.GetRootKey(OptionRoot.Application).OpenSubKey(manager)["LastVersion"]);
        }

        [Fact]
        public void TestBuildsOfTheDrivesAreRemovedFromTheRepositoryAtStart()
        {
            var versions = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().GetAllDevices()
                .Select(d => d.DeviceIdentification.Id + " " + d.DeviceIdentification.Version).ToList();
            Assert.DoesNotContain("1060 0001 1.2.90.0", versions);
            Assert.DoesNotContain("1060 0040 1.0.0.95", versions);
            Assert.Contains("1060 0001 1.2.0.0", versions);
            Assert.Contains("0200 0007 2.0.0.0", versions);
        }

        [Fact]
        public void ASnapshotPicturesTheWindowThatTheLastVerbOpened()
        {
            // A fresh file name per run, so that snapshots from other runs do not collide.
            string file = Path.Combine(Path.GetTempPath(), "snapshot-" + Guid.NewGuid().ToString("N") + ".png");
            Assert.True(Program.Run("open-view", MessageViewFactory.ToString()));
            Assert.True(Program.Run("snapshot", file));
            // Opening the same view again returns its window, whose size the first snapshot must
            // match.
            HostVerbs.OpenView(MessageViewFactory, out Form window);
            using (var image = Image.FromFile(file))
                Assert.Equal(window.Size, image.Size);
            // The options dialog's page of the message dialogs, saved as it is shown.
            Assert.True(Program.Run("option-page", "54986AEE-1476-4567-91DE-9B095DC7C842", "save"));
            Assert.True(Program.Run("snapshot", file));
            using (var image = Image.FromFile(file))
                Assert.Equal(new Size(700, 500), image.Size);
            File.Delete(file);
        }

        [Fact]
        public void AProjectDroppedOnTheMainWindowIsOpenedInPlaceOfTheOpenOne()
        {
            string folder = Path.Combine(Path.GetTempPath(), "drop-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string project = Path.Combine(folder, "Dropped.project"), notes = Path.Combine(folder, "notes.txt");
            // A minimal project file with a single object named PLC, enough for the drop to open
            // it and for Find to locate the object.
            File.WriteAllText(project, "<Project><Object Name=\"PLC\" Type=\"{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}\" /></Project>");
            File.WriteAllText(notes, "not a project");
            Program.Run("new-project", "Open");
            // Any other file is taken and ignored.
            Assert.True(Program.Run("drop", notes));
            // Dropping a non-project file succeeds but leaves the open project in place.
            Assert.Equal("Open", SystemInstances.Engine.Projects.PrimaryProject.Name);
            Assert.True(Program.Run("drop", project));
            Assert.Equal("Dropped", SystemInstances.Engine.Projects.PrimaryProject.Name);
            // The object comes from the dropped file, which shows it was loaded and not just
            // renamed.
            Assert.Equal("PLC", Program.Find("PLC").Name);
            // Recursive delete removes both files written above.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheStartPageIsRestyledBeforeItIsShown()
        {
            Control page = HostVerbs.OpenView(new Guid("{7A3C5E91-2B4D-4F68-9E13-5C7A2D4B8F60}"), out Form _).Control;
            // The restyling hides the top panel and recolours the first big panel and its links
            // before the view is first shown.
            Assert.False(page.GetField<Panel>("_topPanel").Visible);
            Assert.Equal(Color.GhostWhite, page.GetField<Panel>("_bigPanel1").BackColor);
            Assert.Equal(Color.FromArgb(0, 122, 204), page.GetField<Panel>("_bigPanel1").Controls.OfType<LinkLabel>().First().LinkColor);
        }

        [Fact]
        public void TheHostsHomepageCommandOpensTheDrivesPageUnderItsOwnName()
        {
            // The host's own command, looked up through the command manager and reporting the
            // product's name.
            ICommand command = ((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(new Guid("{96897ABE-7708-40af-B691-002366D5CACF}"));
            Assert.Equal("Braranex Drives Homepage...", command.Name);
            Assert.True(command.Enabled);
            Assert.Equal(new[] { "help", "homepage" }, command.BatchCommand);
            // The page is handed to the shell, which has no browser on this machine.
            Assert.Throws<Win32Exception>(() => command.ExecuteBatch(new string[0]));
        }

        [Fact]
        public void TheGettingStartedGuideIsOpenedFromTheDocumentationFolder()
        {
            var command = ComponentManager.Singleton.CreateInstance<ICommand>(GettingStartedGuide);
            Assert.Equal(new Guid("{5742E05F-F1DF-4F5C-93E7-6D734B4EFEA0}"), command.Category);
            // The command stays out of the context menu.
            Assert.False(command.IsVisible(true));
            string documentation = Path.Combine(ComponentManager.Singleton.RootFolder, "Documentation");
            // Removes any documentation folder so the first run sees none.
            if (Directory.Exists(documentation))
                Directory.Delete(documentation, true);
            // No documentation installed: nothing happens.
            Assert.Equal(0, HostVerbs.RunCommand(GettingStartedGuide, new string[0]));
            Directory.CreateDirectory(documentation);
            try
            {
                // A file named as the guide is enough to make the command hand it to the shell.
                File.WriteAllText(Path.Combine(documentation, "gettingstartedguide.pdf"), "%PDF-1.4");
                // The guide is handed to the shell, which has no program for it on this machine.
                Assert.Throws<Win32Exception>(() => command.ExecuteBatch(new string[0]));
            }
            finally
            {
                // Removes the folder again so the guide is absent for later tests.
                Directory.Delete(documentation, true);
            }
        }
    }
}

/*
 * Tests the automation-server connector through the host, with its service, commands and dialogs
 * created by guid through ComponentManager. Most tests build a project with HostRunner.Program.Run
 * verbs, connect it, and inspect the server object the host verbs keep in
 * HostRunner.HostVerbs.Server: its projects, commits, blobs and request log. Other tests run whole
 * scripts through HostFixture.RunProgram, with verbs joined by " + ", and check the printed output
 * and the exit code. The link state is read back through IAutomationServerProjectService:
 * GetZaldetorRef, IsProjectConnected and the ZaldetorRefChanged event. Dispose puts back the frame
 * captured before the test and disposes any server the verbs started.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Host;
using AutomationServer;
using ELREVIA.ZALDETOR.Connector;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>
    /// The automation-server connector (003 and 004) as the host joins it: its services and
    /// commands come from the component manager.
    /// </summary>
    [Collection("Host")]
    public class ZaldetorConnectorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this holds the frame as it was just before
        /// that test ran.
        /// </summary>
        private readonly _3S.ElreVia.Core.Views.IFrame _frame = SystemInstances.Engine.Frame;

        /// <summary>The commands run in a main window; the other tests find the host as it was, with no server running.</summary>
        public void Dispose()
        {
            SystemInstances.Engine.Frame = _frame;
            // The null-conditional call skips the dispose when the host holds no server.
            HostRunner.HostVerbs.Server?.Dispose();
        }

        private static readonly Guid DisconnectCommand = new Guid("{40D8A9C3-04FA-4997-8F77-8175C78AD3CB}");
        private static readonly Guid AssignBootAppsCommand = new Guid("{81818E3B-0E99-4840-BFA4-6DD3CC4C91AB}");
        /// <summary>
        /// Written as the type of the PLC object in the project XML that OpenLinkedProject creates.
        /// </summary>
        private static readonly Guid DeviceType = new Guid("{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}");

        /// <summary>
        /// Resolved again on each access, so every assertion talks to the service instance the host
        /// currently holds.
        /// </summary>
        private static IAutomationServerProjectService Service =>
            ComponentManager.Singleton.GetSystemInstance<IAutomationServerProjectService>();

        /// <summary>Opens a project whose folder holds the link to a server project (the .casref file beside it).</summary>
        private static IProject OpenLinkedProject(string name, bool withLink)
        {
            // A folder of its own for each call, so no other test's .casref file can sit beside
            // this project and link it.
            string dir = Path.Combine(Path.GetTempPath(), "zaldetor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name + ".xml");
            // The "B" format writes the guid in braces, e.g.
            // "{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}".
            File.WriteAllText(file, $"<Project><Object Name=\"PLC\" Type=\"{DeviceType:B}\" /></Project>");
            // Without the link file the project opens unconnected, which
            // DisconnectIsOfferedOnlyForALinkedProject depends on.
            if (withLink)
                File.WriteAllText(Path.Combine(dir, name + ".casref"),
                    "{ \"ServerUrl\": \"http://127.0.0.1:8000/\", \"ProjectId\": 17, \"ProjectName\": \"Line 1\", \"BaseCommit\": 4, \"BaseCommitMessage\": \"first\", \"BaseProjectHash\": \"abc\" }");
            // Opening makes the project the primary one, which the next line returns.
            Assert.True(HostRunner.Program.Run("open-project", file));
            return SystemInstances.Engine.Projects.PrimaryProject;
        }

        [Fact]
        public void ProjectLinkIsReadWhenTheProjectOpensAndRemovedByDisconnect()
        {
            IProject project = OpenLinkedProject("Line1", true);
            // The link file written above needs no migration, so both the result and the out value
            // are checked.
            Assert.True(Service.IsProjectConnected(project.Handle, out bool migrationNeeded));
            Assert.False(migrationNeeded);
            IZaldetorServerReference reference = Service.GetZaldetorRef(project.Handle);
            Assert.Equal(17, reference.ProjectId);
            Assert.Equal(4, reference.BaseCommit);
            Assert.Equal("Line 1", reference.ProjectName);

            // The handler keeps the last event's arguments; it is removed in the finally block so
            // a failing command leaves no handler on the shared service.
            ZaldetorRefChangedEventArgs changed = null;
            EventHandler<ZaldetorRefChangedEventArgs> handler = (s, e) => changed = e;
            Service.ZaldetorRefChanged += handler;
            try
            {
                var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(DisconnectCommand);
                // Enabled only because the project opened with a link file.
                Assert.True(command.Enabled);
                // CreateBatchArguments supplies the command's own default arguments, so the
                // disconnect runs without any prompt.
                command.ExecuteBatch(command.CreateBatchArguments());
            }
            finally
            {
                Service.ZaldetorRefChanged -= handler;
            }

            Assert.Equal(project.Handle, changed.ProjectHandle);
            Assert.Null(changed.NewRef);
            // Same instance: the event hands over the very reference GetZaldetorRef returned
            // before the disconnect.
            Assert.Same(reference, changed.OldRef);
            Assert.False(Service.IsProjectConnected(project.Handle));
            // ChangeExtension turns the project's .xml path into the .casref path beside it, so
            // this checks the link file was deleted.
            Assert.False(File.Exists(Path.ChangeExtension(project.Path, ".casref")));
            Assert.Null(Service.GetZaldetorRef(project.Handle));
            Assert.False(Service.TryGetZaldetorRef(project.Handle, out _));
        }

        [Fact]
        public void DisconnectIsOfferedOnlyForALinkedProject()
        {
            IProject project = OpenLinkedProject("Line2", false);
            Assert.False(Service.IsProjectConnected(project.Handle));
            // The command's enabled state follows the service: an unlinked project offers no
            // disconnect.
            Assert.False(((ICommand)ComponentManager.Singleton.CreateInstance(DisconnectCommand)).Enabled);
        }

        /// <summary>
        /// Command guids, passed as strings to the run-command verb.
        /// </summary>
        private const string Connect = "D8B9D886-EEB7-4434-BDCA-0F9484710293", Synchronize = "B5742453-9036-4D18-AD69-AE508B4FFBEC",
            Checkout = "9B9DE1DE-8476-4DD5-A649-F28C4F660520", Update = "9526EAE9-CA19-4CBA-9971-7A22871F861E",
            Compare = "33964A9C-98AD-4C83-9271-D92F47628ED9", Save = "0E1415D3-E28C-46ec-93B1-10A1D470F9DF", Close = "7B7D5056-5CD3-4132-9E49-D64781BF4A7C";

        /// <summary>
        /// Asserting the verb's result makes a failing step fail the test where it happens.
        /// </summary>
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        /// <summary>A saved project (of a new name) with a PLC and its application, connected to a new
        /// automation-server stand-in whose user has stored the credentials the plug-in signs in with.</summary>
        private static StandInServer ConnectNewProject(out string name)
        {
            // A fresh name keeps the saved project file apart from those of earlier tests.
            name = "Line" + Guid.NewGuid().ToString("N");
            // The credential store is pointed at a temp file before the store-credential verb
            // writes to it.
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "zaldetor-tests-credentials.txt"));
            Run("new-project", name);
            // "-" places the PLC at the top of the project; the next line adds App below it by the
            // name "PLC".
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1060 0001", "1.2.0.0");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            // The project is saved before the connect here and in every other test of this file
            // that connects.
            Run("run-command", Save);
            // Starts the server the host verbs keep; the same user and password are stored as the
            // credential in the next line.
            Run("automation-server", "anna", "secret");
            Run("store-credential", "ELREVIA.ZALDETOR.CREDS://{server}", "anna", "secret");
            // Arguments: the project handle, the server, the name of the server project and the
            // first commit's message.
            Run("run-command", Connect, Handle, "{server}", name, "first");
            return HostRunner.HostVerbs.Server;
        }

        private static string Handle => SystemInstances.Engine.Projects.PrimaryProject.Handle.ToString();

        /// <summary>
        /// Read through the primary project each time, so after Checkout it reports the link of the
        /// newly opened project.
        /// </summary>
        private static IZaldetorServerReference Link => Service.GetZaldetorRef(SystemInstances.Engine.Projects.PrimaryProject.Handle);

        [Fact]
        public void ConnectCreatesTheServerProjectWithTheApplicationAndItsBootApplication()
        {
            StandInServer server = ConnectNewProject(out string name);
            // The server was started for this test, so its one project is the one the connect
            // created.
            var project = server.Projects.Values.Single();
            Assert.Equal(name, project.Binding.Name);
            var commit = project.Commits.Single();
            Assert.Equal("first", commit.Message);
            Assert.Equal("anna", commit.UserName);
            Assert.Equal("PLC", commit.PLCs.Single().Name);
            var app = commit.Applications.Single();
            Assert.Equal(HostRunner.Program.Find("PLC/App").ObjectGuid, app.ObjectGuid);
            Assert.False(string.IsNullOrEmpty(app.BuildChecksum));
            // BootApplications is keyed by the application's ID; its second item holds the zip
            // bytes of the boot application.
            using (var zip = new ZipArchive(new MemoryStream(server.BootApplications[app.ID].Item2)))
                Assert.NotNull(zip.GetEntry("App/App.app"));
            // After the connect the local link points at the commit just created and at the server
            // project's ID.
            Assert.Equal(commit.ID, Link.BaseCommit);
            Assert.Equal(project.Binding.ID, Link.ProjectId);
        }

        [Fact]
        public void ConnectTellsTheListenersThatTheProjectIsLinked()
        {
            ZaldetorRefChangedEventArgs changed = null;
            EventHandler<ZaldetorRefChangedEventArgs> handler = (s, e) => changed = e;
            Service.ZaldetorRefChanged += handler;
            try
            {
                // The event fires during the connect; the finally block removes the handler even
                // when a verb's assertion fails.
                ConnectNewProject(out _);
            }
            finally
            {
                Service.ZaldetorRefChanged -= handler;
            }
            Assert.Equal(SystemInstances.Engine.Projects.PrimaryProject.Handle, changed.ProjectHandle);
            Assert.Null(changed.OldRef);
            // Same instance: the event's new reference is the one the service returns afterwards.
            Assert.Same(Link, changed.NewRef);
        }

        [Fact]
        public void ConnectDescribesAPlcBelowADeviceThatIsNoPlc()
        {
            string name = "Rack" + Guid.NewGuid().ToString("N");
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "zaldetor-tests-credentials.txt"));
            Run("new-project", name);
            // A top-level device named Rack, with the PLC added below it and the application below
            // "Rack/PLC".
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Rack", "68", "0200 0007", "2.0.0.0");
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "Rack", "PLC", "4096", "1060 0001", "1.2.0.0");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "Rack/PLC", "App");
            Run("run-command", Save);
            Run("automation-server", "anna", "secret");
            Run("store-credential", "ELREVIA.ZALDETOR.CREDS://{server}", "anna", "secret");
            Run("run-command", Connect, Handle, "{server}", name, "first");
            var commit = HostRunner.HostVerbs.Server.Projects.Values.Single().Commits.Single();
            // Only the PLC is described as a PLC in the commit, although it sits below Rack.
            Assert.Equal("PLC", commit.PLCs.Single().Name);
            Assert.Equal("App", commit.Applications.Single().Name);
        }

        [Fact]
        public void CommitSendsTheChangedProjectAndSendsAnUnchangedProjectFileOnce()
        {
            StandInServer server = ConnectNewProject(out string name);
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App2");
            // SyncCommit arguments: project handle, server, server project ID 1 and the commit
            // message.
            Run("run-command", Synchronize, "SyncCommit", Handle, "{server}", "1", "second");
            // Nothing changed since "second", so this commit must reuse the stored project file.
            Run("run-command", Synchronize, "SyncCommit", Handle, "{server}", "1", "third");
            var commits = server.Projects[1].Commits;
            Assert.Equal(new[] { "first", "second", "third" }, commits.Select(c => c.Message));
            Assert.Equal(new[] { "App", "App2" }, commits[1].Applications.Select(a => a.Name).OrderBy(n => n));
            Assert.Equal(commits[1].SourceInfo.BlobStoragePath, commits[2].SourceInfo.BlobStoragePath);
            // Three commits but two blob uploads: the connect's and "second"'s; "third" points at
            // the blob of "second".
            Assert.Equal(2, server.Log.Count(l => l.StartsWith("POST api/fs/blobs/")));
            // Blobs hold gzip data; unpacked, the file of the second commit names the App2 added
            // before it.
            using (var unzip = new GZipStream(new MemoryStream(server.Projects[1].Blobs[commits[1].SourceInfo.BlobStoragePath.ToString()].Data), CompressionMode.Decompress))
                Assert.Contains("Name=\"App2\"", new StreamReader(unzip).ReadToEnd());
            Assert.Equal(commits[2].ID, Link.BaseCommit);
        }

        [Fact]
        public void CheckoutOpensACommitAndUpdateBringsTheNewestOne()
        {
            StandInServer server = ConnectNewProject(out string name);
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App2");
            Run("run-command", Synchronize, "SyncCommit", Handle, "{server}", "1", "second");
            var commits = server.Projects[1].Commits;
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zaldetor-tests", Guid.NewGuid().ToString("N"))).FullName;
            // The connected project is closed before another is checked out.
            Run("run-command", Close);
            // Arguments: server, server project ID 1, the first commit's ID, the target folder and
            // the local name; the project lands as name + ".project" in that folder.
            Run("run-command", Checkout, "{server}", "1", commits[0].ID.ToString(), folder, name);
            Assert.Equal(Path.Combine(folder, name + ".project"), SystemInstances.Engine.Projects.PrimaryProject.Path);
            Assert.NotNull(HostRunner.Program.Find("PLC/App"));
            // Find throws for an absent path, which shows the first commit has no App2.
            Assert.Throws<ArgumentException>(() => HostRunner.Program.Find("PLC/App2"));
            Assert.Equal(commits[0].ID, Link.BaseCommit);
            // Moving to the second commit brings App2 back and moves the link's base commit with
            // it.
            Run("run-command", Update, Handle, "{server}", "1", commits[1].ID.ToString());
            Assert.NotNull(HostRunner.Program.Find("PLC/App2"));
            Assert.Equal(commits[1].ID, Link.BaseCommit);
        }

        [Fact]
        public void CompareShowsTheObjectsThatDifferFromTheCommit()
        {
            StandInServer server = ConnectNewProject(out string name);
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App2");
            // Compared with the first commit, the locally added App2 is the only difference.
            Run("run-command", Compare, Handle, "{server}", "1", server.Projects[1].Commits[0].ID.ToString());
            // Last(): the newest view of that type is the one Compare just opened.
            var view = (ProjectDiffView)SystemInstances.Engine.Frame.GetViews(new Guid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}")).Last();
            Assert.Equal(new[] { "- PLC.App2" }, view.Differences);
            // Closed so later tests do not find this view in the frame.
            SystemInstances.Engine.Frame.CloseView(view);
        }

        private const string Logout = "8457DDCC-247E-427B-A408-B814E3FF921A", LogoutFromCurrentServer = "6A5A9D93-3C0D-4123-B11C-5C2211806DA5";

        /// <summary>The logout list command's entry of the server's user (user @ server).</summary>
        private static string[] KnownUsers => ((IListCommand)ComponentManager.Singleton.CreateInstance(new Guid(Logout))).Subcommands;

        [Fact]
        public void ConnectExampleRunsAgainAndTheRunnerEnds()
        {
            // The README's example, by the program's runner: the second run's new project is not linked by the first run's.
            const string example = "new-project Line1 + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - PLC 4096 \"1060 0001\" 1.2.0.0 + add-object ECADC42E-716E-4FF3-A93C-0CD143F9743F PLC App"
                + " + run-command 0E1415D3-E28C-46ec-93B1-10A1D470F9DF + automation-server anna secret + store-credential \"ELREVIA.ZALDETOR.CREDS://{server}\" anna secret"
                + " + run-command D8B9D886-EEB7-4434-BDCA-0F9484710293 1 \"{server}\" Line1 first";
            // Two runs of the same script, each of which must report the connect and exit with 0.
            for (int run = 0; run < 2; run++)
            {
                // Runs the whole script through the program's runner and returns its printed
                // output and exit code.
                string output = HostFixture.RunProgram(example, out int exitCode);
                Assert.Contains("Connect to server: done", output);
                Assert.Equal(0, exitCode);
            }
        }

        [Fact]
        public void ConnectAnsweredThroughTheLoginDialogLinksTheProjectAndStoresTheCredential()
        {
            // No credential stored for the new server: the connect asks for one in the login dialog (on a worker thread).
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zaldetor-tests", Guid.NewGuid().ToString("N"))).FullName;
            // No store-credential verb: the dialog verb answers the login dialog with the given
            // fields and the OK button.
            string output = HostFixture.RunProgram($"new-project {dir}/Kiln3 + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - PLC 4096 \"1060 0001\" 1.2.0.0"
                + " + add-object ECADC42E-716E-4FF3-A93C-0CD143F9743F PLC App + run-command 0E1415D3-E28C-46ec-93B1-10A1D470F9DF + automation-server ines r0ller"
                + $" + dialog {dir}/login.png _tbUsername=ines _tbPassword=r0ller _bOk + run-command D8B9D886-EEB7-4434-BDCA-0F9484710293 1 \"{{server}}\" Kiln3 m", out int exitCode);
            Assert.NotNull(output);
            Assert.Contains("Connect to server: done", output);
            Assert.Equal(0, exitCode);
            Assert.True(File.Exists(Path.Combine(dir, "Kiln3.casref")));
            // The server's address is taken from the line the runner prints when it starts the
            // server.
            string server = output.Split('\n').Single(l => l.StartsWith("automation server at ")).Substring("automation server at ".Length).Trim();
            // The runner stores credentials tab-separated as key, user and password, with {server}
            // replaced by the real address.
            Assert.Contains($"ELREVIA.ZALDETOR.CREDS://{server}\tines\tr0ller", File.ReadAllLines(Path.Combine(Path.GetTempPath(), "runner-tests-credentials.txt")));
        }

        [Fact]
        public void ConnectCancelledInTheLoginDialogAfterAWrongPasswordEndsQuietly()
        {
            // The dialog is asked again after the wrong password; its Cancel is the user's choice: no retry offered, no error, no link.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zaldetor-tests", Guid.NewGuid().ToString("N"))).FullName;
            // The first dialog answer has a wrong password; the second dialog, shown after it, is
            // answered with Cancel.
            string output = HostFixture.RunProgram($"new-project {dir}/Kiln4 + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - PLC 4096 \"1060 0001\" 1.2.0.0"
                + " + add-object ECADC42E-716E-4FF3-A93C-0CD143F9743F PLC App + run-command 0E1415D3-E28C-46ec-93B1-10A1D470F9DF + automation-server ines r0ller"
                + $" + dialog {dir}/login.png _tbUsername=ines _tbPassword=wrong _bOk + dialog {dir}/again.png _bCancel"
                + " + run-command D8B9D886-EEB7-4434-BDCA-0F9484710293 1 \"{server}\" Kiln4 m", out int exitCode);
            Assert.Contains("Connect to server: done", output);
            Assert.DoesNotContain("Prompt:", output);
            Assert.DoesNotContain("Error:", output);
            Assert.Equal(0, exitCode);
            // After the cancel no link file is written, though the command still reports done.
            Assert.False(File.Exists(Path.Combine(dir, "Kiln4.casref")));
        }

        [Fact]
        public void TheConnectCountsTheApplicationsAndTheCommitDialogShowsAnExistingCommitsDetails()
        {
            // The commit dialog gets the server's commit as the boot-app tagging does; its details tab shows the commit's values.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zaldetor-tests", Guid.NewGuid().ToString("N"))).FullName;
            // After the connect and its messages, the call chain reads the link's base commit,
            // fetches that commit from the server, wraps it in a one-element list and passes it to
            // DisplayZALDETORCommitDialog, whose dialog is answered with Cancel.
            string output = HostFixture.RunProgram($"new-project {dir}/Line9 + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - PLC 4096 \"1060 0001\" 1.2.0.0"
                + " + add-object ECADC42E-716E-4FF3-A93C-0CD143F9743F PLC App + run-command 0E1415D3-E28C-46ec-93B1-10A1D470F9DF + automation-server anna secret"
                + " + store-credential \"ELREVIA.ZALDETOR.CREDS://{server}\" anna secret + run-command D8B9D886-EEB7-4434-BDCA-0F9484710293 1 \"{server}\" Line9 first + messages"
                + " + call '$t=System.Threading.CancellationToken' get_None + call 31734CFD-4B06-430D-8552-418751D21C2B GetZaldetorRef 1 + call - get_BaseCommit"
                + " + call B8597C4B-DFF4-40BE-8614-C5E64EFBDB7B GetCommitOfProject \"{server}\" 1 - '$t' + call - get_Result + call System.Linq.Enumerable Repeat - 1"
                + $" + call System.Linq.Enumerable ToList - + dialog {dir}/commit.png _bCancel + call 07C6CE8F-93B9-4149-A75E-4781813EC02C DisplayZALDETORCommitDialog false null -", out _);
            // The connect's message counts the applications it found, here the single App.
            Assert.Contains("Text: Found 1 applications", output);
            // The commit's ID is read from the message line that starts with the project name.
            string commit = output.Split('\n').Single(l => l.StartsWith("Text: Line9: ")).Substring("Text: Line9: ".Length).Trim();
            foreach (string detail in new[] { "Commit: " + commit, "User: anna", "Message: first", "PLC: PLC", "  Application: App" })
                Assert.Contains(detail, output);
        }

        [Fact]
        public void LogoutListCommandLogsOutFromTheChosenServer()
        {
            StandInServer server = ConnectNewProject(out _);
            // Entries of the logout list read "user @ server URL".
            string user = "anna @ " + server.Url.AbsoluteUri;
            var command = (IListCommand)ComponentManager.Singleton.CreateInstance(new Guid(Logout));
            // The index of that entry is turned into the command's batch argument, which is then
            // run.
            Run("run-command", Logout, command.CreateBatchArguments(Array.IndexOf(command.Subcommands, user))[0]);
            // The request log shows the server's token was deleted with status 200.
            Assert.Contains("DELETE api/db/token 200", server.Log);
            Assert.DoesNotContain(user, KnownUsers);
        }

        [Fact]
        public void LogoutFromCurrentServerLogsOutFromTheServerOfTheProject()
        {
            StandInServer server = ConnectNewProject(out _);
            // Takes no arguments: the server comes from the link of the primary project.
            Run("run-command", LogoutFromCurrentServer);
            Assert.Contains("DELETE api/db/token 200", server.Log);
            Assert.DoesNotContain("anna @ " + server.Url.AbsoluteUri, KnownUsers);
        }

        [Fact]
        public void TheDialogsAndTheEdgeGatewayViewReadTheirLayout()
        {
            // Each control is built and disposed; a non-empty size for its first child shows the
            // layout was loaded.
            foreach (Type type in new[] { typeof(ZaldetorLoginDialog), typeof(ZaldetorCommitDialog), typeof(ZaldetorCheckoutDialog), typeof(CheckoutCategorySelectionDialog),
                typeof(ConfigureEdgeGatewayControl), typeof(ExternalLoginDialog), typeof(DongleRequiredDialog) })
                using (var control = (System.Windows.Forms.Control)Activator.CreateInstance(type))
                    Assert.NotEqual(System.Drawing.Size.Empty, control.Controls[0].Size);
        }

        [Fact]
        public void BootAppsOnDownloadOptionTogglesAndChecksItsArgument()
        {
            var command = (IToggleCommand)ComponentManager.Singleton.CreateInstance(AssignBootAppsCommand);
            bool before = command.Checked;
            // With no argument the option flips; with "true" or "false" it is set to that value.
            command.ExecuteBatch(new string[0]);
            Assert.Equal(!before, command.Checked);
            command.ExecuteBatch(new[] { "false" });
            Assert.False(command.Checked);
            command.ExecuteBatch(new[] { "true" });
            // A new instance reports the value set through the first, so the state outlives the
            // command instance.
            Assert.True(((IToggleCommand)ComponentManager.Singleton.CreateInstance(AssignBootAppsCommand)).Checked);
            // A value that is not a boolean and a second argument are both refused.
            Assert.Throws<FormatException>(() => command.ExecuteBatch(new[] { "maybe" }));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "true", "false" }));
            // The refused calls left the option as "true" set it.
            Assert.True(command.Checked);
        }
    }
}

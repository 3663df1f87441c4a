/*
 * Runs Python scripts through the host's run-script verb and checks what they can reach: the
 * host's objects, the script drivers' objects, the runscript start option and a connection to an
 * automation server. Scripts write their results to a file beside them, and the tests read that
 * file back.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.Connector;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The host's script engine: Python scripts with the host's script objects and the objects of every
    /// script driver.</summary>
    [Collection("Host")]
    public class ScriptEngineTests
    {
        private static string Script(string text)
        {
            // A unique name in the temp folder keeps tests and runs from reading one another's
            // output files.
            string file = Path.Combine(Path.GetTempPath(), "script-tests-" + Guid.NewGuid().ToString("N") + ".py");
            File.WriteAllText(file, text);
            return file;
        }

        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        private static int Handle => SystemInstances.Engine.Projects.PrimaryProject.Handle;

        [Fact]
        public void ScriptSeesTheDriversObjectsAndTheMembersExtendersAddToTheProject()
        {
            Run("new-project", "Scripted");
            // The script gets the output path as its first argument. It writes three
            // space-separated values: the driver's PLC address for 5, the project handle and the
            // connected flag.
            string file = Script("import sys\nwith open(sys.argv[1], 'w') as out:\n    out.write('%s %d %s' % (zaldetor.calculate_plc_address(5), projects.primary.handle, projects.primary.zaldetor.is_connected))");
            Run("run-script", file, file + ".out");
            Assert.Equal($"CA56.0005 {Handle} False", File.ReadAllText(file + ".out"));
        }

        [Fact]
        public void RunScriptOptionRunsTheScriptWhenTheEngineStarts()
        {
            // Here the file is passed through the runscript option, so sys.argv[0] is its own path
            // and the output lands beside it.
            string file = Script("import sys\nwith open(sys.argv[0] + '.out', 'w') as out:\n    out.write('started')");
            try
            {
                ((IEngine9)SystemInstances.Engine).Initialize(null, null, new[] { "--runscript=" + file });
            }
            finally
            {
                // The plain Initialize restores the engine's usual start even when the runscript
                // start throws, so later tests do not inherit the option.
                SystemInstances.Engine.Initialize();
            }
            Assert.Equal("started", File.ReadAllText(file + ".out"));
        }

        [Fact]
        public void ScriptConnectsTheProjectCommitsAndReadsTheLinkBackButNotWithAWrongPassword()
        {
            // A store of its own: another test's proxy entry may name a server at the port this one gets.
            Environment.SetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE", Path.Combine(Path.GetTempPath(), "script-credentials-" + Guid.NewGuid().ToString("N") + ".txt"));
            string file = Path.Combine(Path.GetDirectoryName(typeof(ScriptEngineTests).Assembly.Location), "ScriptData", "connect.py");
            var service = ComponentManager.Singleton.GetSystemInstance<IAutomationServerProjectService>();
            NewProjectAndServer();
            // After this run, the project's link names the server project Line1 with the commits
            // first and second, and its base commit is the last of them.
            Run("run-script", file, "{server}", "anna", "secret");
            IZaldetorServerReference link = service.GetZaldetorRef(Handle);
            var project = HostRunner.HostVerbs.Server.Projects[link.ProjectId];
            Assert.Equal("Line1", project.Binding.Name);
            Assert.Equal(new[] { "first", "second" }, project.Commits.Select(c => c.Message));
            Assert.Equal(project.Commits.Last().ID, link.BaseCommit);

            // A fresh project and server let the refused attempt be judged on its own.
            NewProjectAndServer();
            // The refused sign-in asks the user, who cancels.
            Run("snapshot-dialog", Path.Combine(Path.GetTempPath(), "script-login.png"));
            Assert.ThrowsAny<Exception>(() => HostRunner.Program.Run("run-script", file, "{server}", "anna", "wrong"));
            // The refused credentials are removed; nothing reached the server.
            Assert.DoesNotContain(HostRunner.HostVerbs.Server.Url.AbsoluteUri, File.ReadAllText(Environment.GetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE")));
            Assert.Empty(HostRunner.HostVerbs.Server.Projects);
            Assert.False(service.IsProjectConnected(Handle));
        }

        private static void NewProjectAndServer()
        {
            // A random project name keeps the two projects of the connect test, and any left by
            // other tests, apart.
            Run("new-project", "Line" + Guid.NewGuid().ToString("N"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1060 0001", "1.2.0.0");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run("automation-server", "anna", "secret");
        }
    }
}

using System;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using ELREVIA.ZALDETOR.Connector;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>
    /// The automation-server connector (003 and 004) as the host joins it: its services and
    /// commands come from the component manager.
    /// </summary>
    [Collection("Host")]
    public class ZaldetorConnectorTests
    {
        private static readonly Guid DisconnectCommand = new Guid("{40D8A9C3-04FA-4997-8F77-8175C78AD3CB}");
        private static readonly Guid AssignBootAppsCommand = new Guid("{81818E3B-0E99-4840-BFA4-6DD3CC4C91AB}");
        private static readonly Guid DeviceType = new Guid("{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}");

        private static IAutomationServerProjectService Service =>
            ComponentManager.Singleton.GetSystemInstance<IAutomationServerProjectService>();

        /// <summary>Opens a project whose folder holds the link to a server project (the .casref file beside it).</summary>
        private static IProject OpenLinkedProject(string name, bool withLink)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zaldetor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name + ".xml");
            File.WriteAllText(file, $"<Project><Object Name=\"PLC\" Type=\"{DeviceType:B}\" /></Project>");
            if (withLink)
                File.WriteAllText(Path.Combine(dir, name + ".casref"),
                    "{ \"ServerUrl\": \"http://127.0.0.1:8000/\", \"ProjectId\": 17, \"ProjectName\": \"Line 1\", \"BaseCommit\": 4, \"BaseCommitMessage\": \"first\", \"BaseProjectHash\": \"abc\" }");
            Assert.True(HostRunner.Program.Run("open-project", file));
            return SystemInstances.Engine.Projects.PrimaryProject;
        }

        [Fact]
        public void ProjectLinkIsReadWhenTheProjectOpensAndRemovedByDisconnect()
        {
            IProject project = OpenLinkedProject("Line1", true);
            Assert.True(Service.IsProjectConnected(project.Handle, out bool migrationNeeded));
            Assert.False(migrationNeeded);
            IZaldetorServerReference reference = Service.GetZaldetorRef(project.Handle);
            Assert.Equal(17, reference.ProjectId);
            Assert.Equal(4, reference.BaseCommit);
            Assert.Equal("Line 1", reference.ProjectName);

            ZaldetorRefChangedEventArgs changed = null;
            EventHandler<ZaldetorRefChangedEventArgs> handler = (s, e) => changed = e;
            Service.ZaldetorRefChanged += handler;
            try
            {
                var command = (ICommand)ComponentManager.Singleton.CreateInstance(DisconnectCommand);
                Assert.True(command.Enabled);
                command.ExecuteBatch(command.CreateBatchArguments());
            }
            finally
            {
                Service.ZaldetorRefChanged -= handler;
            }

            Assert.Equal(project.Handle, changed.ProjectHandle);
            Assert.Null(changed.NewRef);
            Assert.Same(reference, changed.OldRef);
            Assert.False(Service.IsProjectConnected(project.Handle));
            Assert.False(File.Exists(Path.ChangeExtension(project.Path, ".casref")));
            Assert.Null(Service.GetZaldetorRef(project.Handle));
            Assert.False(Service.TryGetZaldetorRef(project.Handle, out _));
        }

        [Fact]
        public void DisconnectIsOfferedOnlyForALinkedProject()
        {
            IProject project = OpenLinkedProject("Line2", false);
            Assert.False(Service.IsProjectConnected(project.Handle));
            Assert.False(((ICommand)ComponentManager.Singleton.CreateInstance(DisconnectCommand)).Enabled);
        }

        [Fact]
        public void BootAppsOnDownloadOptionTogglesAndChecksItsArgument()
        {
            var command = (IToggleCommand)ComponentManager.Singleton.CreateInstance(AssignBootAppsCommand);
            bool before = command.Checked;
            command.ExecuteBatch(new string[0]);
            Assert.Equal(!before, command.Checked);
            command.ExecuteBatch(new[] { "false" });
            Assert.False(command.Checked);
            command.ExecuteBatch(new[] { "true" });
            Assert.True(((IToggleCommand)ComponentManager.Singleton.CreateInstance(AssignBootAppsCommand)).Checked);
            Assert.Throws<FormatException>(() => command.ExecuteBatch(new[] { "maybe" }));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "true", "false" }));
            Assert.True(command.Checked);
        }
    }
}

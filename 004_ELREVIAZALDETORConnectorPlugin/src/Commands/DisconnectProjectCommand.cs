/*
 * Disconnects a project from its server project, identified by handle. Enabled follows
 * IsPrimaryProjectConnected. CreateBatchArguments passes the primary project's handle as a string,
 * or null when no project is open. ExecuteBatch parses that single argument back into an int and
 * hands it to the workflow service.
 */
using System.Drawing;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{40D8A9C3-04FA-4997-8F77-8175C78AD3CB}")]
    [AssociatedOnlineHelpTopic("elrevia_automation_server.chm::/_casc_cmd_disconnect_project.htm")]
    public class DisconnectProjectCommand : AbstractZALDETORCommand, IStandardCommand
    {
        public override Icon SmallIcon => null;

        public override string Name => Resources.DisconnectProjectCommandName;

        public string Description => Resources.DisconnectProjectCommandDescription;

        public bool Enabled => IsPrimaryProjectConnected;

        public string[] CreateBatchArguments()
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return null;

            return new[] { project.Handle.ToString() };
        }

        public void ExecuteBatch(string[] arguments)
        {
            AssertExecuteBatchArguments(arguments, 1, 1);

            // Non-integer text makes int.Parse throw a FormatException, which this method does not
            // catch.
            var projectHandle = int.Parse(arguments[0]);

            APEnvironment.ZaldetorWorkflowService.DisconnectProject(projectHandle);
        }

        public bool IsVisible(bool bContextMenu) => !bContextMenu;
    }
}

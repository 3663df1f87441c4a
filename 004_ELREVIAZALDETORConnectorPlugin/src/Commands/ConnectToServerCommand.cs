/*
 * Connects the open primary project to a server project; this is allowed only while a primary
 * project exists and is not yet connected. CreateBatchArguments saves the project first, then
 * pre-checks its applications through a UI callback and shows the initial-commit dialog. It packs
 * the outcome into four arguments, with the project info serialized as JSON. ExecuteBatch accepts
 * that JSON form or a positional form. It reduces either form to a CommonProjectInfo, a project
 * name, an optional preselected project id and an application list. These go to
 * ExecuteBatchRetryLoop under one progress object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{D8B9D886-EEB7-4434-BDCA-0F9484710293}")]
    [AssociatedOnlineHelpTopic("elrevia_automation_server.chm::/_casc_cmd_connect_to_server.htm")]
    public partial class ConnectToServerCommand : AbstractZALDETORCommand, IStandardCommand
    {
        /// <summary>
        /// Converted once and shared by every instance.
        /// </summary>
        static Icon s_smallIcon = Bitmap2Icon(Resources.SolutionSyncCommitting);

        public override Icon SmallIcon => s_smallIcon;

        public override string Name                 => Resources.ConnectToServerCommandName;

        public string Description =>  Resources.ConnectToServerCommandDescription;

        public bool Enabled
        {
            get
            {
                var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject == null)
                    return false;
                // False when no project is open or the open one is already connected, so the
                // command cannot connect a project twice.
                return !APEnvironment.ZaldetorWorkflowService.IsProjectConnected(primaryProject.Handle);
            }
        }

        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        public string[] CreateBatchArguments()
        {
            try
            {
                // Called first so the pre-check and the dialog work on a saved project. ZALDETOR
                // exceptions raised anywhere in this block are turned into null by the catches
                // below.
                APEnvironment.ZaldetorWorkflowService.EnsurePrimaryProjectIsSaved();

                var project = APEnvironment.Engine.Projects.PrimaryProject;
                var appCheckResult = APEnvironment.ZaldetorWorkflowService.PreCheckApplications(project.Handle, APEnvironment.ZaldetorWorkflowUIService.CreateUiAppCheckCallback());
                // An empty pre-check result stops the command without a batch.
                if (appCheckResult.Count == 0)
                    return null;

                var commitDialogResult = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETORCommitDialog(initialCommit: true);
                if (commitDialogResult == null)
                    return null;

                var projectInfo = new CommonProjectInfo(commitDialogResult, project.Handle);

                // Layout: 0 JSON project info, 1 project id or an empty string when the dialog
                // gave none, 2 project name, 3 comma-separated application GUIDs.
                return new[]
                {
                    projectInfo.ToJson(),
                    commitDialogResult.ProjectID?.ToString() ?? "",
                    commitDialogResult.ProjectName,
                    string.Join(",", appCheckResult.Select(a => a.ObjectGuid.ToString()))
                };
            }
            catch (ZALDETORUserCanceledException)
            {
                // A user cancel ends the command silently, without an error message.
                return null;
            }
            catch (ZALDETORException ex)
            {
                APEnvironment.MessageService.Error(ex.FormattedMessage, "ZaldetorCmdConnect_CreateBatch");
                return null;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The 4 to 10 range covers both accepted forms; each branch narrows it further.
            AssertExecuteBatchArguments(arguments, 4, 10);

            CommonProjectInfo projectInfo;
            long? preSelectedProjectId;
            IReadOnlyList<IMetaObjectStub> applications;
            string projectName;

            // A first argument wrapped in braces is taken as JSON from CreateBatchArguments, and
            // that form must then have exactly four arguments.
            if (arguments[0].StartsWith("{") && arguments[0].EndsWith("}"))
            {
                // JSON format
                AssertExecuteBatchArguments(arguments, 4, 4);
                projectInfo = CommonProjectInfo.FromJson(arguments[0]);
                // An empty or whitespace id becomes null, meaning no project is preselected.
                preSelectedProjectId = string.IsNullOrWhiteSpace(arguments[1]) ? (long?)null : long.Parse(arguments[1]);
                projectName = arguments[2];
                // Applications are read from index 3, using the project handle stored inside the
                // JSON info.
                applications = ParseOrGetApplications(arguments, projectInfo.ProjectHandle, 3);
            }
            else
            {
                // Positional layout: 0 project handle, 1 server URI, 2 project name, 3 project
                // URL, 4 archive items, 5 additional files, 6 optional project id, 7 onward
                // applications.
                int projectHandle = int.Parse(arguments[0]);
                var uri = new Uri(arguments[1]);
                projectName = arguments[2];
                var projectUrl = arguments[3];
                var items = ParseArchiveItems(arguments, 4);
                ParseAdditionalFiles(arguments, 5);
                // The length check guards index 6; with exactly six arguments, or a blank argument
                // 6, no project is preselected.
                preSelectedProjectId = arguments.Length >= 7 && !string.IsNullOrWhiteSpace(arguments[6]) ? (long?)long.Parse(arguments[6]) : null;
                applications = ParseOrGetApplications(arguments, projectHandle, 7);
                projectInfo = new CommonProjectInfo(projectHandle, uri, projectUrl, items, false, false);
            }

            var progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                // Seeds the retry information with the preselected project id.
                var retryInfo = new ProjectSyncRetryInformation { ProjectID = preSelectedProjectId };
                ExecuteBatchRetryLoop(arguments, projectInfo, projectName, applications, progress, retryInfo);
            }
            finally
            {
                // Finishes the progress operation even when the retry loop throws.
                progress.Finish();
            }
        }
    }
}

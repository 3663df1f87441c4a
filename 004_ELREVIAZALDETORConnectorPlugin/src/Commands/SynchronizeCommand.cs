/*
 * Synchronizes the connected project with the server, either by committing local changes or, when
 * the server holds newer commits, by comparing against a chosen revision. CreateBatchArguments
 * checks the applications and fetches the commits. It then asks how to proceed with newer commits
 * and encodes the choice as an argument array tagged SyncCompare or SyncCommit. ExecuteBatch
 * dispatches on that tag. Compare arguments are forwarded to CompareToServerCommand, while commit
 * arguments are parsed in a JSON or a positional form and run through ExecuteBatchRetryLoop inside
 * a lengthy operation.
 */
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
// using _3S.ElreVia.Core.UIServices; // host namespace that nothing here uses (the stand-in has no type in it)
using Properties = ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{B5742453-9036-4D18-AD69-AE508B4FFBEC}")]
    public partial class SynchronizeCommand : AbstractZALDETORCommand, IStandardCommand, IHasAssociatedOnlineHelpTopic
    {
        private static Icon s_smallIcon = Bitmap2Icon(Properties.Resources.SolutionSyncCommitting);
        /// <summary>
        /// Sub-command tags placed first in the argument array; ExecuteBatch matches them as exact
        /// strings.
        /// </summary>
        private const string Synccompare = "SyncCompare";
        private const string Synccommit = "SyncCommit";
        private const string _onlineHelpUrl = "elrevia_automation_server.chm::/_casc_cmd_synchronize.htm";

        #region IExtendedCommand

        public string Description => Properties.Resources.SynchronizeCommandDescription;

        public bool Enabled => IsPrimaryProjectConnected;

        public override string Name => Properties.Resources.SynchronizeCommandName;

        public override Icon SmallIcon => s_smallIcon;

        public string[] CreateBatchArguments()
        {
            var solution = APEnvironment.Engine.Projects.PrimaryProject;

            // Without a primary project or a server reference there is nothing to synchronize.
            if (solution == null
                || !APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(solution.Handle, out var zaldetorRef)
                || zaldetorRef == null)
            {
                return null;
            }

            var cb = APEnvironment.Engine.StartLengthyOperation();

            try
            {
                // The applications are pre-checked with a UI callback; if none are returned, the
                // command stops before contacting the server.
                var applications = APEnvironment.ZaldetorWorkflowService.PreCheckApplications(
                    solution.Handle, APEnvironment.ZaldetorWorkflowUIService.CreateUiAppCheckCallback());
                
                if (applications.Count == 0)
                {
                    return null;
                }

                cb.NextTask(Properties.Resources.FetchingAvailableRevisions, -1, "");

                var revisions = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetCommitsOfProject(zaldetorRef.ServerUrl, zaldetorRef.ProjectId));
                cb.NextTask(Properties.Resources.ChoosingRevision);
                // The base commit is looked up by id, falling back to the first commit the server
                // returned.
                var currentCommit = revisions.SingleOrDefault(c => c.ID == zaldetorRef.BaseCommit) ?? revisions.First();

                // check that there are no newer commits in the project. This situation may occur if application was forced to check out
                // a new version of PLC project even if there were unsynced local changes
                if (revisions.Any(c => c.ID > currentCommit.ID))
                {
                    // Ids are compared numerically, so base 12 with commits 10, 12 and 15 triggers
                    // this prompt because of 15.
                    var promptResult = APEnvironment.MessageService.Prompt(
                        Properties.Resources.SynchronizeNewerVersionsAvailablePrompt,
                        PromptChoice.YesNoCancel,
                        PromptResult.Yes,
                        "ZaldetorCmdSync_NewerVersionsAvailable",
                        currentCommit, revisions);
                    // Cancel ends the command, Yes switches to comparing with a chosen revision,
                    // and No falls through to the commit path below.
                    if (promptResult == PromptResult.Cancel)
                    {
                        return null;
                    }
                    if (promptResult == PromptResult.Yes)
                    {
                        // continue with compare
                        var checkoutCompareInfo = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETORSynchronizeCompareDialog(
                            solution.Path,
                            zaldetorRef.ServerUrl,
                            zaldetorRef.ProjectId,
                            Name,
                            currentCommit.ID,
                            _onlineHelpUrl
                        );
                        if (checkoutCompareInfo == null)
                        {
                            return null;
                        }
                        // The tag is followed by the four positional values
                        // CompareToServerCommand.ExecuteBatch accepts: project handle, server URL,
                        // project id and commit id of the selected revision.
                        return new[]
                        {
                            Synccompare,
                            solution.Handle.ToString(),
                            zaldetorRef.ServerUrl.ToString(),
                            checkoutCompareInfo.SelectedCommit.Project.ID.ToString(),
                            checkoutCompareInfo.SelectedCommit.ID.ToString()
                        };
                    }
                }

                // The primary project is saved before the commit dialog opens; a cancelled dialog
                // ends the command without committing.
                APEnvironment.ZaldetorWorkflowService.EnsurePrimaryProjectIsSaved();
                var checkInInfo = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETORCommitDialog(false, null, null);

                if (checkInInfo == null)
                {
                    return null;
                }

                var projectInfo = new CommonProjectInfo(checkInInfo, solution.Handle);
                // Commit arguments are the tag, the project info as JSON, the server project id
                // and the checked application GUIDs joined by commas, so two applications give
                // 'guidA,guidB'.
                return new[]
                {
                    Synccommit,
                    projectInfo.ToJson(),
                    zaldetorRef.ProjectId.ToString(),
                    String.Join(",", applications.Select(a => a.ObjectGuid.ToString()))
                };
            }
            catch (ZALDETORUserCanceledException)
            {
                // A user cancellation ends without any message, whereas other server errors are
                // shown before null is returned.
                return null;
            }
            catch (ZALDETORException ex)
            {
                APEnvironment.MessageService.Error(ex.FormattedMessage, "ZaldetorCmdUpdate_ExecuteBatch");
                return null;
            }
            finally
            {
                cb.Finish();
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Only the tag is required here; CompareToServerCommand validates the forwarded
            // remainder itself.
            AssertExecuteBatchArguments(arguments, 1, Int32.MaxValue);
            var subCmd = arguments[0];
            if (subCmd == Synccompare)
            {
                new CompareToServerCommand().ExecuteBatch(arguments.Skip(1).ToArray());
                return;
            }

            if (subCmd != Synccommit)
            {
                // Any tag other than the two known ones is rejected as an invalid batch call.
                throw new BatchExecutionException(BatchCommand, "Invalid subcommand " + subCmd);
            }

            CommonProjectInfo projectInfo;
            long projectId;
            IReadOnlyList<IMetaObjectStub> objectsToCheckIn;
            // A second argument wrapped in braces is the JSON project info, which fixes the count
            // at four. Otherwise the positional form with five to eight values applies.
            if (arguments[1].StartsWith("{") && arguments[1].EndsWith("}"))
            {
                AssertExecuteBatchArguments(arguments, 4, 4);
                projectInfo = CommonProjectInfo.FromJson(arguments[1]);
                projectId = Int64.Parse(arguments[2]);
                // In the JSON form the application list is read from index 3.
                objectsToCheckIn = ParseOrGetApplications(arguments, projectInfo.ProjectHandle, 3);
            }
            else
            {
                AssertExecuteBatchArguments(arguments, 5, 8);
                var projectHandle = Int32.Parse(arguments[1]);
                var serverUri = new Uri(arguments[2]);
                projectId = Int64.Parse(arguments[3]);
                var message = arguments[4];
                // In the positional form archive items sit at index 5, additional files at 6 and
                // applications at 7, and the project info is built from handle, URL, message and
                // archive items.
                var archiveItems = ParseArchiveItems(arguments, 5);
                ParseAdditionalFiles(arguments, 6);
                objectsToCheckIn = ParseOrGetApplications(arguments, projectHandle, 7);
                projectInfo = new CommonProjectInfo(projectHandle, serverUri, message, archiveItems, false, false);
            }

            // Both forms share one lengthy operation and retry loop, and the operation is finished
            // even when the loop throws.
            var cb = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                ExecuteBatchRetryLoop(arguments, projectInfo, projectId, objectsToCheckIn, cb);
            }
            finally
            {
                cb.Finish();
            }
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            return "";
        }

        public string GetOnlineHelpUrl()
        {
            return _onlineHelpUrl;
        }

        #endregion

        #region ICommandState

        /// <summary>
        /// Shown in menus but hidden in context menus.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        #endregion
    }
}

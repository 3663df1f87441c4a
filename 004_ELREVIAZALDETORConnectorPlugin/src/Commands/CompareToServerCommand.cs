/*
 * Compares the primary project with a revision stored on the server in two batch steps.
 * CreateBatchArguments looks up the project's server reference and loads its commits. It then
 * opens a dialog with the base commit preselected and turns the chosen checkout info into
 * parameters. It returns null when there is no reference, when the dialog is cancelled or when a
 * server error was reported. ExecuteBatch takes either that serialized parameter or four
 * positional values, checks the revision out into a new project, disconnects that project and
 * shows both projects side by side in a difference view.
 */
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VersionCompatibilityManager;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core.OnlineHelp;
using Properties = ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{33964A9C-98AD-4C83-9271-D92F47628ED9}")]
    public class CompareToServerCommand : AbstractZALDETORCommand, IStandardCommand, IHasAssociatedOnlineHelpTopic
    {
        // GUID of difference view
        internal static readonly Guid GUID_DIFFVIEWFACTORY = new Guid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}");

        #region IExtendedCommand

        /// <summary>
        /// The command is available only while the base class reports the primary project as
        /// connected.
        /// </summary>
        public virtual bool Enabled => IsPrimaryProjectConnected;

        /// <summary>
        /// Shown in menus but hidden in context menus.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string Description => Properties.Resources.CompareToServerCommandDescription;

        public override string Name => Properties.Resources.CompareToServerCommandName;

        /// <summary>
        /// This help topic is passed to the compare dialog and also returned by GetOnlineHelpUrl.
        /// </summary>
        private readonly string _onlineHelpUrl = "elrevia_automation_server.chm::/_casc_cmd_compare_to_server.htm";
        /// <summary>
        /// Built once for all instances from the resource bitmap.
        /// </summary>
        private static readonly System.Drawing.Icon s_smallIcon = Bitmap2Icon(Properties.Resources.SolutionSyncRemoteChanges);
        public override Icon SmallIcon => s_smallIcon;

        [ExcludeFromCodeCoverage]
        public string[] CreateBatchArguments()
        {
            var solution = APEnvironment.Engine.Projects.PrimaryProject;

            // Without a server reference for the primary project there is nothing to compare, so
            // no arguments are produced.
            if (!APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(solution.Handle, out var zaldetorRef) || zaldetorRef == null)
            {
                return null;
            }

            var cb = APEnvironment.Engine.StartLengthyOperation();

            try
            {
                cb.NextTask(Properties.Resources.FetchingAvailableRevisions);
                // The commit list is fetched from the server and then searched for the project's
                // base commit.
                var revisions = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetCommitsOfProject(zaldetorRef.ServerUrl, zaldetorRef.ProjectId));
                cb.NextTask(Properties.Resources.ChoosingRevision);

                // An empty revision list is rejected here because First below would throw on it.
                // This exception is not a ZALDETORException, so it is not caught below.
                if (!revisions.Any())
                {
                    throw new InvalidOperationException(Properties.Resources.NoVersionFound);
                }

                // The dialog opens with the base commit preselected, or with the first listed
                // commit if the base is no longer on the server. For example, base 7 with commits
                // 9, 8, 7 opens at 7, while commits 9, 8 open at 9.
                var currentCommit = revisions.SingleOrDefault(c => c.ID == zaldetorRef.BaseCommit) ?? revisions.First();
                var checkoutCompareInfo = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETORCompareToDialog(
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

                // No archive extraction info is passed, and the target is a new temporary .project
                // file, so the revision is checked out into a fresh file rather than the project's
                // own path.
                checkoutCompareInfo.ArchiveExtractInfo = null;
                checkoutCompareInfo.ProjectPath = TempFile.GetTempFile(".project").FullName;
                // When ExecuteBatch receives a single argument, it reads these parameters back
                // with ParseParam.
                return checkoutCompareInfo.AsParams();
            }
            catch (ZALDETORException ex)
            {
                // Server errors are shown to the user and end the command without arguments; other
                // exceptions propagate to the caller.
                APEnvironment.MessageService.Error(ex.FormattedMessage, "ZaldetorCmdUpdate_ExecuteBatch");
                return null;
            }
            finally
            {
                // The progress operation is closed on success, on cancel and on error alike.
                cb.Finish();
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            var cb = APEnvironment.Engine.StartLengthyOperation();

            try
            {
                ZaldetorCheckoutInfo checkoutInfo;
                int localProjectHandle;

                // A single argument is the serialized checkout info, compared against the primary
                // project. Otherwise the arguments are project handle, server URL, server project
                // id and commit id, the form SynchronizeCommand forwards.
                if (arguments.Length == 1)
                {
                    checkoutInfo = ZaldetorCheckoutInfo.ParseParam(arguments[0]);
                    localProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                else // arguments.Length == 4
                {
                    // Any count other than one must be exactly four, or the assert rejects the
                    // call.
                    AssertExecuteBatchArguments(arguments, 4, 4);

                    localProjectHandle = Int32.Parse(arguments[0]);

                    var serverUri = new Uri(arguments[1]);
                    var projectId = Int64.Parse(arguments[2]);
                    var commitId = Int64.Parse(arguments[3]);

                    var projectArchiveFilename = TempFile.GetTempFile(".project").FullName;

                    // The positional form carries no archive selection, so an empty extract info
                    // is used.
                    var archiveExtractInfo = new ZaldetorProjectArchiveExtractInfo()
                    {
                        AdditionalFiles = new Dictionary<string, string>(),
                        ProjectArchiveItems = Array.Empty<JsonItemImpl>()
                    };

                    using (var cts = new System.Threading.CancellationTokenSource())
                    {
                        // The commit is fetched with the lengthy operation and the cancellation
                        // source passed along, and the source is disposed once the checkout info
                        // is built.
                        var commit = AsyncHelper.AwaitMessageLoop(
                            APEnvironment.ZaldetorRestApiService.GetCommitOfProject(
                                serverUri, projectId, commitId, cts.Token), cb, cts);

                        checkoutInfo = new ZaldetorCheckoutInfo(serverUri, commit, projectArchiveFilename, archiveExtractInfo);
                    }
                }

                // The revision is checked out into a newly opened project without version-update
                // prompts, and that project's handle is returned.
                int newProjectHandle = APEnvironment.ZaldetorWorkflowService.CheckoutProjectFromServer(
                    checkoutInfo, cb, false, VersionUpdateFlags.NoUserPrompt);

                cb.NextTask(Properties.Resources.OpeningDiffView);

                // The reference is read before the new project is disconnected; its base commit
                // and message label the remote side.
                var remoteProject = APEnvironment.ZaldetorWorkflowService.GetZaldetorRef(newProjectHandle);
                APEnvironment.ZaldetorWorkflowService.DisconnectProject(newProjectHandle);

                var view = (IDiffView)APEnvironment.Engine.Frame.OpenView(GUID_DIFFVIEWFACTORY, null);

                // The local project gets the 'current' label. The checked-out project is labelled
                // from its commit, so commit 42 with message 'Add pump' shows as '42: Add pump'.
                var compareProject = view.CreateCompareProject(localProjectHandle, Properties.Resources.CompareCurrentLabel, false, false);
                var withProject = view.CreateCompareProject(
                    newProjectHandle,
                    String.Format("{0}: {1}", remoteProject.BaseCommit, remoteProject.BaseCommitMessage),
                    true, true);

                view.DisplayTwoProjects(compareProject, withProject, true, false, false);
                view.Control.Focus();
            }
            catch (Exception ex)
            {
                // Any failure, including a bad argument count or unparsable values, goes to the
                // exception handler together with the arguments.
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex, null, "ZaldetorCmdConnect_ExecuteBatch", arguments, ex);
            }
            finally
            {
                cb.Finish();
            }
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic

        /// <summary>
        /// An empty keyword is returned; the help topic comes from GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return "";
        }

        public string GetOnlineHelpUrl()
        {
            return _onlineHelpUrl;
        }
        #endregion
    }
}

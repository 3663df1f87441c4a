using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using Newtonsoft.Json;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.VersionCompatibilityManager;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{9526EAE9-CA19-4CBA-9971-7A22871F861E}")]
    public class UpdateFromServerCommand : AbstractZALDETORCommand, IStandardCommand, IHasAssociatedOnlineHelpTopic
    {
        private static readonly Guid GUID_FILECLOSECOMMAND = new Guid("{7B7D5056-5CD3-4132-9E49-D64781BF4A7C}");

        private static readonly Icon s_smallIcon = AbstractZALDETORCommand.Bitmap2Icon(Resources.SolutionSyncUpdating);

        private string _onlineHelpUrl = "elrevia_automation_server.chm::/_casc_cmd_update_from_server.htm";

        public UpdateFromServerCommand()
        { }

        public override Icon SmallIcon
        {
            get { return s_smallIcon; }
        }

        public override string Name => Resources.UpdateFromServerCommandName;

        public string Description => Resources.UpdateFromServerCommandDescription;

        /// <summary>
        /// The command is available only while the primary project is connected to the server.
        /// </summary>
        public bool Enabled => IsPrimaryProjectConnected;

        public bool IsVisible(bool bContextMenu)
        {
            // Shown in menus and toolbars but never in context menus.
            return !bContextMenu;
        }

        [ExcludeFromCodeCoverage]
        public string[] CreateBatchArguments()
        { 
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            //First of all: check if the current project was connected to the server.
            ZaldetorRef zaldetorRef;
            // Without a primary project or a server reference there is nothing to update, so no
            // batch arguments are returned.
            if (primaryProject == null ||
                !APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(primaryProject.Handle, out zaldetorRef) ||
                zaldetorRef == null)
                return null;

            // Every path out of the try, including early returns and exceptions, finishes the
            // progress in the finally block.
            var progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                /* Query available server commits and select target commit */
                progress.NextTask(Resources.FetchingAvailableRevisions, -1, "");
                //NOTE: it is possible that zaldetorRef.BaseCommit is not in the list returned by the server.
                var allCommits = ELREVIA.ZALDETOR.Connector.Plugin.Utilities.AsyncHelper.AwaitMessageLoop(
                    APEnvironment.ZaldetorRestApiService.GetCommitsOfProject(zaldetorRef.ServerUrl, zaldetorRef.ProjectId), null, null);

                progress.NextTask(Resources.ChoosingRevision, -1, "");
                // Falls back to the first commit the server returns when the base commit is
                // absent; an empty list makes First throw, which reaches the catch below.
                var currentCommit = allCommits.SingleOrDefault(c => c.ID == zaldetorRef.BaseCommit) ?? allCommits.First();  //NOTE: it is possible that zaldetorRef.BaseCommit is not in the list returned by the server.
                // Commit IDs are compared numerically, so a higher ID counts as newer; if none is
                // higher, the user is told and no batch arguments are produced.
                if (!allCommits.Any(c => c.ID > currentCommit.ID))
                {
                    //No commit has been created on top of current version. Currnet project is up-to-date.
                    APEnvironment.MessageService.Information(Resources.UpdateNoNewerRevisionAvailable, "ZaldetorCmdUpdate_NoNewerVersion", new object[] { zaldetorRef, currentCommit, allCommits });
                    return null;
                }

                //Create command execution info.
                var cmdInfo = new ZaldetorCommandLineContinuationInfo(ZaldetorCommandLineContinuationOperation.Checkout);

                //Let user select version to be updated to.
                var checkoutInfo = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETORUpgradeToDialog(
                    cmdInfo,
                    primaryProject.Path,
                    zaldetorRef.ServerUrl,
                    zaldetorRef.ProjectId,
                    currentCommit.ID,
                    Resources.UpdatePleaseSelectVersionPrompt,
                    _onlineHelpUrl);
                //If user canceled the selection
                if (checkoutInfo == null)
                    return null;

                return checkoutInfo.AsParams();
            }
            catch (Exception ex)
            {
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex, null, "ZaldetorCmdUpdate_ExecuteBatch", new object[] { ex });
            }
            finally
            {
                progress.Finish();
            }
            // Reached only after an exception was handled; null means no batch run follows.
            return null;
}

        public void ExecuteBatch(string[] arguments)
        {
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            var progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                //Default version update flags
                var updateFlags = VersionUpdateFlags.SkipMinimalVersionCheck;       //NOTE: Version policy file is not checked in to server. In this case a client won't be able to read repository's version policy.
                                                                                    //      To make sure checked-out project will be able to open and visible to all clients, this flag is required.

                ZaldetorCheckoutInfo checkoutInfo;
                // A single argument is the serialized checkout info produced by
                // CreateBatchArguments; any other count is parsed as the positional form checked
                // below.
                if (arguments.Length == 1)
                {
                    checkoutInfo = ZaldetorCheckoutInfo.ParseParam(arguments[0]);
                }
                else
                {
                    // Requires between four and seven positional arguments: handle, server URL,
                    // project ID, commit ID, then optional extract info JSON, an unused slot and
                    // flags.
                    AssertExecuteBatchArguments(arguments, 4, 7);

                    int projectHandle = int.Parse(arguments[0]);
                    var url = new Uri(arguments[1]);
                    var projectId = long.Parse(arguments[2]);
                    var commitId = long.Parse(arguments[3]);

                    //Deserialize extract info
                    var archiveExtractInfo = arguments.Length >= 5 && !String.IsNullOrWhiteSpace(arguments[4])
                        ? JsonConvert.DeserializeObject<ZaldetorProjectArchiveExtractInfo>(arguments[4])
                        : null;

                    // The seventh argument overrides the default flags by enum name,
                    // case-insensitively; the sixth is never read.
                    if (arguments.Length >= 7)
                        updateFlags = (VersionUpdateFlags)Enum.Parse(typeof(VersionUpdateFlags), arguments[6], ignoreCase: true);

                    // Only the primary project is handled, so a handle from another project aborts
                    // before anything is closed.
                    if (projectHandle != primaryProject.Handle)
                        throw new BatchExecutionException(BatchCommand, "Only primary project supported for now");

                    using (var cts = new CancellationTokenSource())
                    {
                        // The commit is fetched again by ID so the checkout uses server data, not
                        // only what was passed on the command line.
                        var commit = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetCommitOfProject(url, projectId, commitId, cts.Token), progress, cts);
                        checkoutInfo = new ZaldetorCheckoutInfo(url, commit, primaryProject.Path, archiveExtractInfo);
                    }
                }

                //Close the primary project without saving. Because MP is going to be replaced by checked-out project(s).
                APEnvironment.Engine.CommandManager.ExecuteCommand(GUID_FILECLOSECOMMAND);

                //make sure the project is closed.
                //NOTE: if the project is changed, a confirmation dialog will be displayed. The user must confirm closing.
                //      If the user denies closing, this code will not be executed because the execution is aborted.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    return;

                //Project has been closed, checked-out MP(s) will replace the original primary project.
                APEnvironment.ZaldetorWorkflowService.CheckoutProjectFromServer(checkoutInfo, progress, true, updateFlags);
            }
            catch (Exception ex)
            {
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex, null, "ZaldetorCmdConnect_ExecuteBatch", new object[] { arguments, ex });
            }
            finally
            {
                progress.Finish();
            }
        }

        /// <summary>
        /// No keyword is provided; help is located through the URL instead.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return "";
        }



        public string GetOnlineHelpUrl()
        {
            return _onlineHelpUrl;
        }
    }
}

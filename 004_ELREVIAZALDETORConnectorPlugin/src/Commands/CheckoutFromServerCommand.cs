/*
 * Checks a project out of the server into a new local project, enabled only while no primary
 * project is open and shown only outside context menus. CreateBatchArguments shows the checkout
 * dialog and serializes its result as parameters. ExecuteBatch accepts either that single
 * serialized parameter or five to eight positional ones. In the positional case it fetches the
 * commit through the REST service and builds the checkout info itself. Both paths end in the
 * workflow service's checkout under one lengthy-operation progress object, which is finished even
 * when an exception occurs.
 */
using System;
using System.Linq;
using System.Threading;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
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
    [TypeGuid("{9B9DE1DE-8476-4DD5-A649-F28C4F660520}")]
    public class CheckoutFromServerCommand : AbstractZALDETORCommand, IStandardCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Help topic path handed out by GetOnlineHelpUrl; GetOnlineHelpKeyword returns an empty
        /// string instead.
        /// </summary>
        private readonly string _onlineHelpUrl = "elrevia_automation_server.chm::/_casc_cmd_checkout_from_server.htm";

        /// <summary>
        /// Converted once and shared by every instance through SmallIcon.
        /// </summary>
        private static readonly System.Drawing.Icon s_smallIcon = Bitmap2Icon(Resources.SolutionSyncUpdating);

        public override System.Drawing.Icon SmallIcon => s_smallIcon;

        public override string Name => Resources.CheckoutFromServerCommandName;

        public string Description => Resources.CheckoutFromServerCommandDescription;

        #region Batch

        public bool Enabled => APEnvironment.Engine.Projects.PrimaryProject == null;

        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public string[] CreateBatchArguments()
        {
            try
            {
                // Tags the dialog's continuation info as a checkout operation.
                var continuationInfo = new ZaldetorCommandLineContinuationInfo(ZaldetorCommandLineContinuationOperation.Checkout);
                var checkoutInfo = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETORCheckoutDialog(continuationInfo);
                if (checkoutInfo != null)
                {
                    // The AsParams output is what the single-argument branch of ExecuteBatch reads
                    // back with ParseParam.
                    return checkoutInfo.AsParams();
                }
            }
            catch (ZALDETORException ex)
            {
                // Only ZALDETORException is caught: it produces an error message and null, so no
                // batch runs; other exception types propagate to the caller.
                APEnvironment.MessageService.Error(ex.FormattedMessage, "ZaldetorCmdCheckout_CreateBatch");
            }

            return null;
        }

        public void ExecuteBatch(string[] arguments)
        {
            var progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                var versionUpdateFlags = VersionUpdateFlags.UseAutomaticCompatibility;

                ZaldetorCheckoutInfo checkoutInfo;
                // One argument means the serialized checkout info from CreateBatchArguments; any
                // other count is treated as the positional form.
                if (arguments.Length == 1)
                {
                    // checkout from continuation info
                    checkoutInfo = ZaldetorCheckoutInfo.ParseParam(arguments[0]);
                }
                else
                {
                    // Positional layout: 0 server URI, 1 project id, 2 commit id, 3 JSON project
                    // path, 4 folder content JSON, optional 5 extract info JSON, 7 version update
                    // flags; index 6 is not read in this method.
                    AssertExecuteBatchArguments(arguments, 5, 8);

                    var uri = new Uri(arguments[0]);
                    var projectId = long.Parse(arguments[1]);
                    var commitId = long.Parse(arguments[2]);
                    var jsonProjectPath = arguments[3];
                    var folderContentJson = arguments[4];

                    // Extract info
                    ZaldetorProjectArchiveExtractInfo extractInfo = null;
                    // A missing, blank or whitespace-only argument 5 leaves extractInfo null.
                    if (arguments.Length >= 6 && !string.IsNullOrWhiteSpace(arguments[5]))
                    {
                        extractInfo = JsonConvert.DeserializeObject<ZaldetorProjectArchiveExtractInfo>(arguments[5]);
                    }
                    
                    // versionUpdateFlags
                    if (arguments.Length >= 8)
                    {
                        // Parsed by member name, ignoring case; an unknown name throws into the
                        // catch below. With fewer than eight arguments UseAutomaticCompatibility
                        // stays in effect.
                        versionUpdateFlags = (VersionUpdateFlags)Enum.Parse(typeof(VersionUpdateFlags), arguments[7], true);
                    }

                    using (var cancellationTokenSource = new CancellationTokenSource())
                    {
                        // Waits for the REST task's result, passing along the progress object and
                        // the token source. The commit is known before the checkout info is built;
                        // the token source is disposed right after.
                        var commit = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetCommitOfProject(uri, projectId, commitId, cancellationTokenSource.Token), progress, cancellationTokenSource);
                        checkoutInfo = new ZaldetorCheckoutInfo(uri, commit, ProjectArchiveCategoryHelper.CalculateProjectPath(jsonProjectPath, folderContentJson), extractInfo);
                    }
                }

                APEnvironment.ZaldetorWorkflowService.CheckoutProjectFromServer(checkoutInfo, progress, true, versionUpdateFlags);
            }
            catch (Exception ex)
            {
                // Every failure ends here, including URI, number and enum parse errors, and is
                // passed to the edge gateway UI handler together with the arguments.
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex, null, "ZaldetorCmdConnect_ExecuteBatch", arguments, ex);
            }
            finally
            {
                // Always finishes the lengthy operation started at the top.
                progress.Finish();
            }
        }

        public string GetOnlineHelpKeyword() => "";

        public string GetOnlineHelpUrl() => _onlineHelpUrl;
        #endregion
    }
}

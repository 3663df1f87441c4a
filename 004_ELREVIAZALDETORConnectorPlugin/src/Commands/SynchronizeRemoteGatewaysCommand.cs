/*
 * Synchronizes the edge gateways known to a server the user picks. CreateBatchArguments opens a
 * server selector and returns the chosen URL as the only argument, or null when the selection is
 * cancelled. ExecuteBatch parses that URL, runs the gateway synchronization service inside a
 * lengthy operation and waits for it through AsyncHelper. Any failure during synchronization goes
 * to the shared exception handler.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceObject;
using Properties = ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{B762DAF0-08B2-46F0-B8CA-7AB0BA44EA2E}")]
    public class SynchronizeRemoteGatewaysCommand : AbstractZALDETORCommand, IStandardCommand, IHasAssociatedOnlineHelpTopic
    {
        private readonly string _onlineHelpUrl = "elrevia_automation_server.chm::/_casc_cmd_synchronize_remote_gateways.htm";

        #region IExtendedCommand

        public string Description => Properties.Resources.SynchronizeRemoteGatewaysCommandDescription;

        public override string Name => Properties.Resources.SynchronizeRemoteGatewaysCommandName;

        /// <summary>
        /// Always available because no connected project is needed; the server is chosen when the
        /// command runs.
        /// </summary>
        public bool Enabled => true;

        public string[] CreateBatchArguments()
        {
            // open ZALDETOR server selection dialog
            var serverUrl = APEnvironment.ZaldetorWorkflowUIService.DisplayZaldetorSelector();

            if (serverUrl == null)
            {
                return null;
            }

            return new[]
            {
                serverUrl
            };
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Exactly one argument, the server URL, is accepted.
            AssertExecuteBatchArguments(arguments, 1, 1);

            // synchronize the gateways with the server
            var uri = new Uri(arguments[0]);

            // The URL is parsed before the try block, so an invalid URL throws to the caller
            // instead of reaching the handler below.
            var cb = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                // The lengthy operation is handed to the service, and the task is awaited so that
                // any exception it raises is handled below.
                var t = APEnvironment.ZaldetorGatewaySyncService.SynchronizeGatewaysAsync(uri, cb);

                AsyncHelper.AwaitMessageLoop(t);
            }
            catch (Exception e)
            {
                // Failures go to the shared exception handler with the arguments as context, and
                // the operation is still finished.
                APEnvironment.EdgeGatewayServiceUI.HandleException(e, null, "ZaldetorCmdSyncRemoteGateways_ExecuteBatch", arguments, e);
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
        /// The icon is created once per instance from the resource bitmap.
        /// </summary>
        public override Icon SmallIcon { get; } = Bitmap2Icon(Properties.Resources.Refresh_16x);

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        #endregion
    }
}

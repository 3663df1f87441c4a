/*
 * Opens, closes or directly configures the edge gateway connection, depending on the batch
 * arguments. CreateBatchArguments always returns an empty array, so running the command from the
 * menu just opens the configuration view. A single argument equal to "closeview" closes that view.
 * Four or five arguments describe a gateway, which is connected and configured in one lengthy
 * operation.
 */
using System;
using System.Drawing;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{DEC140D6-1AC2-4707-A34A-69F00B024300}")]
    [AssociatedOnlineHelpTopic("elrevia_automation_server.chm::/_casc_cmd_connect_edge_gateway.htm")]
    public class ConnectEdgeGatewayCommand : AbstractZALDETORCommand, IStandardCommand
    {
        /// <summary>
        /// Both icons are taken from the configuration control, so command and view look alike.
        /// </summary>
        public override Icon SmallIcon => ConfigureEdgeGatewayControl.SmallIcon;

        public override Icon LargeIcon => ConfigureEdgeGatewayControl.LargeIcon;

        public override string Name => Resources.ConnectEdgeGatewayCommandName;

        public string Description => Resources.ConnectEdgeGatewayCommandDescription;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        public string[] CreateBatchArguments() => Array.Empty<string>();

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length == 0)
            {
                APEnvironment.EdgeGatewayServiceUI.OpenConfigureEdgeGatewayView();
                return;
            }
            // Ordinal comparison ignoring case, so "CloseView" or "CLOSEVIEW" also closes the
            // view.
            if (arguments.Length == 1 && StringComparer.OrdinalIgnoreCase.Equals(arguments[0], "closeview"))
            {
                APEnvironment.EdgeGatewayServiceUI.CloseConfigureEdgeGatewayView();
                return;
            }

            // Arguments: 0 server URL, normalised by ToWithHttps, 1 gateway address, 2 port, 3
            // name, optional 4 description, which defaults to an empty string.
            AssertExecuteBatchArguments(arguments, 4, 5);
            var sslenabled = arguments[0].ToWithHttps();
            var gatewayAddress = arguments[1];
            // Convert.ToUInt16 throws for non-numeric text or values outside 0 to 65535, for
            // example "70000"; this happens before the try below, so such errors are not routed to
            // HandleException.
            var gatewayPort = Convert.ToUInt16(arguments[2]);
            var gatewayName = arguments[3];
            var gatewayDescription = "";
            if (arguments.Length == 5)
            {
                gatewayDescription = arguments[4];
            }
            var configuration = new EdgeConfiguration
            {
                ServerUrl = sslenabled,
                GatewayAddress = gatewayAddress,
                GatewayPort = gatewayPort,
                GatewayName = gatewayName,
                GatewayDescription = gatewayDescription
            };

            var progressCallback = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                APEnvironment.EdgeGatewayService.ConnectAndConfigureEdgeGateway(configuration, progressCallback, true);
                // Reached only when ConnectAndConfigureEdgeGateway returned without throwing.
                APEnvironment.MessageService.Information(Resources.ConnectEdge_Success, "ConnectEdge_Success");
            }
            catch (Exception ex)
            {
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
            }
            finally
            {
                // Finishes the progress operation on success and failure alike.
                progressCallback.Finish();
            }
        }
    }
}

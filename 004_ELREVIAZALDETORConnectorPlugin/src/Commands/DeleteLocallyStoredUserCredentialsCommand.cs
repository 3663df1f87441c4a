/*
 * Deletes all stored credentials and logs out of every known server client after the user
 * confirms. CreateBatchArguments returns an empty array on OK and null otherwise. ExecuteBatch
 * clears the credentials held by the options helper and calls Logout on every auth service for
 * each client's base URL. It then force-disconnects all server web sockets unless its single
 * argument is "ServiceTool".
 */
using System;
using System.Drawing;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{3145A569-79F9-4E08-954C-9FB6E1618D75}")]
    [AssociatedOnlineHelpTopic("elrevia_automation_server.chm::/_casc_cmd_delete_cached_credentials.htm")]
    public class DeleteLocallyStoredUserCredentialsCommand : AbstractZALDETORCommand, IStandardCommand
    {
        public override Icon SmallIcon => null;

        public override string Name => Resources.DeleteLocallyStoredUserCredentialsCommandName;

        public string Description => Resources.DeleteLocallyStoredUserCredentialsCommandDescription;

        public bool Enabled => true;

        public string[] CreateBatchArguments()
        {
            // Cancel is the prompt's default result, so only an explicit OK runs the batch.
            if (APEnvironment.MessageService.Prompt(Resources.PromptDeleteCachedCredentials, PromptChoice.OKCancel, PromptResult.Cancel, "DeleteLocallyStoredUserCredentialsCommand") == PromptResult.OK)
                return Array.Empty<string>();

            return null;
        }

        public void ExecuteBatch(string[] arguments)
        {
            AssertExecuteBatchArguments(arguments, 0, 1);

            APEnvironment.OptionsHelper.DeleteAllCredentials();
            foreach (var client in APEnvironment.ZaldetorConnectionService.GetAllClients())
            {
                // Each client URL is logged out on every auth service, so 3 clients and 2 services
                // give 6 Logout calls.
                foreach (var authService in APEnvironment.ZALDETORAuthService)
                {
                    authService.Logout(client.BaseUrl);
                }
            }

            // Exact, case-sensitive comparison: any other single argument, or none, still
            // disconnects every web socket.
            if (arguments.Length == 0 || arguments[0] != "ServiceTool")
            {
                APEnvironment.ServerWebSocketConnectionPool.ForceDisconnectAll();
            }
        }

        public bool IsVisible(bool bContextMenu) => !bContextMenu;
    }
}

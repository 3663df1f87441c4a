/*
 * Logs out of the server that the edge gateway service currently reports. Name and Description
 * embed that URL, or a fallback text when it is null. Enabled requires the URL, after ToWithHttps,
 * to parse as an absolute URI. It also requires a client, stored server credentials or a web
 * socket connection for it; IsVisible additionally requires Enabled. ExecuteBatch deletes the
 * server and proxy credentials for the URI, logs out on every auth service and force-disconnects
 * the server.
 */
using System;
using System.Linq;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{6A5A9D93-3C0D-4123-B11C-5C2211806DA5}")]
    public class LogoutFromCurrentServerCommand : AbstractZALDETORCommand, IStandardCommand
    {
        public override System.Drawing.Icon SmallIcon => null;

        public override string Name => string.Format(Resources.LogoutFromCurrentServerCommand_Name_0, GetCurrentServerUrl() ?? Resources.LogoutFromCurrentServerCommand_Fallback);

        /// <summary>
        /// Queried afresh on each call, so name, description and state follow the current server.
        /// </summary>
        private static string GetCurrentServerUrl() => APEnvironment.EdgeGatewayService.CurrentServerUrl();

        public string Description => string.Format(Resources.LogoutFromCurrentServerCommand_Description_0, GetCurrentServerUrl() ?? Resources.LogoutFromCurrentServerCommand_Fallback);

        public bool Enabled
        {
            get
            {
                var serverUrl = GetCurrentServerUrl();
                // The checks run in order, and the first one that finds anything for the URI
                // enables the command.
                if (serverUrl == null || !Uri.TryCreate(serverUrl.ToWithHttps(), UriKind.Absolute, out var uri))
                {
                    return false;
                }

                if (APEnvironment.ZaldetorConnectionService.GetClient(uri) != null)
                {
                    return true;
                }

                if (APEnvironment.OptionsHelper.ServerCredentials.GetCredentialsFor(uri) != null)
                {
                    return true;
                }

                if (APEnvironment.ServerWebSocketConnectionPool.HasConnection(uri))
                {
                    return true;
                }

                return false;
            }
        }

        public string[] CreateBatchArguments()
        {
            var serverUrl = GetCurrentServerUrl();
            // A null or whitespace URL skips the prompt and returns null; otherwise only an
            // explicit OK yields an argument.
            if (!string.IsNullOrWhiteSpace(serverUrl) && APEnvironment.MessageService.Prompt(string.Format(Resources.LogoutFromCurrentServerCommand_Prompt_0, serverUrl), PromptChoice.OKCancel, PromptResult.Cancel, "LogoutFromCurrentServerCommand") == PromptResult.OK)
            {
                // The raw URL is passed on; ExecuteBatch applies ToWithHttps to it.
                return new string[] { serverUrl };
            }
            return null;
        }

        public void ExecuteBatch(string[] arguments)
        {
            AssertExecuteBatchArguments(arguments, 0, 1);

            // Without an argument the current server URL is read at execution time; in both cases
            // ToWithHttps runs before the Uri is built.
            var uri = new Uri((arguments.FirstOrDefault() ?? GetCurrentServerUrl())?.ToWithHttps());
            APEnvironment.OptionsHelper.ServerCredentials.DeleteCredentials(uri);
            APEnvironment.OptionsHelper.ProxyCredentials.DeleteCredentials(uri);
            foreach (var authService in APEnvironment.ZALDETORAuthService)
            {
                authService.Logout(uri);
            }
            // Runs last, after credentials are deleted and every auth service has logged out.
            APEnvironment.ServerWebSocketConnectionPool.ForceDisconnectServer(uri);
        }

        public bool IsVisible(bool bContextMenu) => Enabled && !bContextMenu;
    }
}

/*
 * Offers one logout subcommand per known username and server pair, collected from every auth
 * service. GetList sorts the pairs by server URL, so Subcommands and CreateBatchArguments see the
 * same order. An index picked from the list maps to the URL at the same position. ExecuteBatch
 * logs that URL out on every auth service and force-disconnects its web socket.
 */
using System;
using System.Linq;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{8457DDCC-247E-427B-A408-B814E3FF921A}")]
    public class LogoutCommand : AbstractZALDETORCommand, IListCommand
    {
        public string Description => Resources.LogoutCommandDescription;

        public bool Enabled => true;

        public override string Name => Resources.LogoutCommandName;

        public override System.Drawing.Icon SmallIcon => null;

        public string[] Subcommands
        {
            get
            {
                GetList(out string[] subcommandNames, out _);
                return subcommandNames;
            }
        }

        public string[] CreateBatchArguments(int nIndex)
        {
            GetList(out _, out var urls);
            // nIndex is a position in the Subcommands list, which comes from the same sorted query
            // as urls.
            return new[] { urls[nIndex].AbsoluteUri };
        }

        public void ExecuteBatch(string[] arguments)
        {
            AssertExecuteBatchArguments(arguments, 1, 1);

            var url = new Uri(arguments[0]);
            foreach (var authService in APEnvironment.ZALDETORAuthService)
            {
                authService.Logout(url);
            }
            // Runs after every auth service has logged out of the URL.
            APEnvironment.ServerWebSocketConnectionPool.ForceDisconnectServer(url);
        }

        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        private static void GetList(out string[] menuItemNames, out Uri[] serverUrls)
        {
            // The query is deferred, so the names and URLs below each come from their own pass
            // over the auth services.
            var all = APEnvironment.ZALDETORAuthService.SelectMany(service => service.GetKnownUsernames()).OrderBy(kvp => kvp.Key.AbsoluteUri);
            // Menu text is the username, then " @ ", then the server's absolute URI.
            menuItemNames = all.Select(kvp => $"{kvp.Value} @ {kvp.Key.AbsoluteUri}").ToArray();
            serverUrls = all.Select(kvp => kvp.Key).ToArray();
        }
    }
}

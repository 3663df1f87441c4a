/*
 * Hands out one shared web client per server origin and sends WebSocket connects through them,
 * while keeping a list of blocked hosts whose login the user cancelled. Each BasisClient it
 * creates gets the cookie and proxy authentication providers built in the constructor, plus a
 * callback that lifts a block once authentication succeeds. Those providers call back into the two
 * Trigger methods and the external dialog method, which run the registered login services or the
 * dialog on the primary thread and return the outcome as a task. The block list and its one-time
 * event subscription are static, so every instance shares them, and every read or write of them
 * happens while BlackListSemaphore is held.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using ELREVIA.ZALDETOR.Connector.Plugin;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    [TypeGuid("{961E5449-EB78-43E8-A453-CBEB80A1B98B}")]
    public class ZALDETORConnectionService : IZaldetorConnectionService
    {
        /// <summary>
        /// Binary lock with an initial count of 1 that guards BlackListHosts and
        /// _blackListEventsSubscribed; methods whose names end in Locked expect the caller to hold
        /// it already.
        /// </summary>
        private static readonly SemaphoreSlim BlackListSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Blocked hosts are keyed by host name only, ignoring case, scheme and port, and each maps
        /// to the warning message shown for it, so that message can be withdrawn when the block is
        /// lifted.
        /// </summary>
        private static readonly Dictionary<string, ZALDETORMessage> BlackListHosts = new Dictionary<string, ZALDETORMessage>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set once the MessagesCleared handler is attached, so the handler is added only once per
        /// process.
        /// </summary>
        private static bool _blackListEventsSubscribed;

        private readonly CookieAuthenticationProvider CookieAuth;
        private readonly ZaldetorProxyAuthenticationProvider ProxyAuth;
        /// <summary>
        /// One client per normalized origin; the dictionary itself is the lock object for every
        /// access to it.
        /// </summary>
        private readonly Dictionary<Uri, IBasicClient> _clients = new Dictionary<Uri, IBasicClient>();

        public ZALDETORConnectionService()
        {
            // Both providers are handed this instance's prompt methods, so every client created
            // here sends its login requests through the same services and dialog.
            ProxyAuth = new ZaldetorProxyAuthenticationProvider(TriggerProxyLoginRequiredAsync);
            CookieAuth = new CookieAuthenticationProvider(TriggerServerLoginRequiredAsync, DisplayExternalLoginDialog);
        }

        public IBasicClient GetClient(Uri baseUrl, bool createIfNotExists = true)
        {
            baseUrl = new UriBuilder(baseUrl.GetLeftPart(UriPartial.Authority)) { Scheme = "https" }.Uri;

            lock (_clients)
            {
                // TryGetValue runs in every case; when the origin is unknown and createIfNotExists
                // is false, c stays null and null is returned.
                if (!_clients.TryGetValue(baseUrl, out var c) & createIfNotExists)
                {
                    c = new BasisClient(baseUrl, CookieAuth, ProxyAuth, AuthSucceededCallback);
                    _clients.Add(baseUrl, c);
                }

                return c;
            }
        }

        public IList<IBasicClient> GetAllClients()
        {
            lock (_clients)
            {
                // Returns a copy, so callers can enumerate it without holding the lock while
                // GetClient adds entries.
                return _clients.Values.ToList();
            }
        }

        /// <summary>
        /// Throws ZALDETORUserCanceledException when the host was blocked by an earlier cancelled login,
        /// so the user is not prompted again until the block is lifted.
        /// </summary>
        private static void CheckBlackListLocked(Uri url)
        {
            // This only checks that someone has taken the semaphore; it cannot tell whether the
            // current caller is the one holding it.
            Trace.Assert(BlackListSemaphore.CurrentCount == 0);
            EnsureEventsAreSubscribed();
            // Matching is on host only, so a cancel on one port blocks every port of that host.
            if (BlackListHosts.ContainsKey(url.Host))
            {
                throw new ZALDETORUserCanceledException(
                    string.Format(Properties.Resources.BlackListGatewayX0DisabledMessage, url.Host));
            }
        }

        private static void EnsureEventsAreSubscribed()
        {
            if (_blackListEventsSubscribed)
            {
                return;
            }

            // The subscription happens on the first Locked call, which is the first WebSocket
            // connect attempt.
            APEnvironment.MessageStorage.MessagesCleared += MessageStorageOnMessagesCleared;
            _blackListEventsSubscribed = true;
        }

        private static void AddBlackListEntryLocked(Uri url)
        {
            Trace.Assert(BlackListSemaphore.CurrentCount == 0);
            EnsureEventsAreSubscribed();
            // The warning's details button calls HandleBlackListMessageDetailsButton with this
            // URL, which gives the user a way to lift the block.
            var message = ZALDETORMessage.CreateAndAddMessage(
                string.Format(Properties.Resources.BlackListHostX0MessageViewEntry, url.Host),
                colorFor: ZALDETORMessage.ColorFor.NormalText,
                severity: Severity.Warning,
                handler: (Action<ZALDETORMessage, Uri>)HandleBlackListMessageDetailsButton,
                detailsData: url);
            // The indexer replaces any earlier entry for the host, so the dictionary holds only
            // the latest message for it.
            BlackListHosts[url.Host] = message;
        }

        /// <summary>
        /// Invoked as the message's details handler: it drops the block under the semaphore, then
        /// removes the clicked message from storage after releasing it.
        /// </summary>
        private static async void HandleBlackListMessageDetailsButton(ZALDETORMessage message, Uri url)
        {
            await BlackListSemaphore.WaitAsync();
            try
            {
                BlackListHosts.Remove(url.Host);
            }
            finally
            {
                BlackListSemaphore.Release();
            }

            APEnvironment.MessageStorage.RemoveMessages(ZALDETORMessageCategory.INSTANCE, message.Equals);
        }

        /// <summary>
        /// Passed to every client as its auth-succeeded callback, so a successful login to a
        /// blocked host lifts the block and withdraws its warning.
        /// </summary>
        private static async void AuthSucceededCallback(Uri url)
        {
            await BlackListSemaphore.WaitAsync();
            try
            {
                if (BlackListHosts.TryGetValue(url.Host, out var message))
                {
                    // The message removal is handed to the primary thread, while the dictionary
                    // entry is dropped right here under the semaphore.
                    SyncCtx.InvokeInPrimaryThread(new Action(() =>
                    {
                        APEnvironment.MessageStorage.RemoveMessages(ZALDETORMessageCategory.INSTANCE, message.Equals);
                    }));
                    BlackListHosts.Remove(url.Host);
                }

            }
            finally
            {
                BlackListSemaphore.Release();
            }
        }

        /// <summary>
        /// Compares exact runtime types, so a category that merely derives from
        /// ZALDETORMessageCategory leaves the blocks in place.
        /// </summary>
        private static async void MessageStorageOnMessagesCleared(IMessageCategory category)
        {
            // Only clearing the ZALDETOR category drops blocks; clearing other categories leaves them
            // in place.
            if (category.GetType() != typeof(ZALDETORMessageCategory))
            {
                return;
            }

            await BlackListSemaphore.WaitAsync();
            try
            {
                BlackListHosts.Clear();
            }
            finally
            {
                BlackListSemaphore.Release();
            }
        }

        public async Task<WebSocket> ConnectWebSocketAsync(Uri url, Action<ClientWebSocketOptions> configureOption, CancellationToken connectToken)
        {
            // The wait sits outside the try, so a token cancelled while waiting throws before
            // anything is acquired and Release is not called. After that the semaphore stays held
            // through the whole connect, including any login prompts, so connects from all
            // instances run one at a time and a cancel is recorded before the next caller checks
            // the list.
            await BlackListSemaphore.WaitAsync(connectToken);
            try
            {
                CheckBlackListLocked(url);
                // The workflow service maps the socket URL to its server base URL, which GetClient
                // then normalizes to an https origin and creates a client for if needed.
                var client = GetClient(APEnvironment.ZALDETORBaseService.GetServerBaseUrl(url));
                try
                {
                    return await client.ConnectWebSocketAsync(url, configureOption, connectToken);
                }
                catch (ZALDETORUserCanceledException)
                {
                    // Only a user cancel blocks the host; any other exception passes through
                    // without an entry, and the cancel itself is rethrown unchanged after the
                    // warning is added.
                    AddBlackListEntryLocked(url);
                    throw;
                }
            }
            finally
            {
                BlackListSemaphore.Release();
            }
        }

        private Task<DialogResult> DisplayExternalLoginDialog(string loginUrl, CancellationToken token)
        {
            if (string.IsNullOrWhiteSpace(loginUrl))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(loginUrl));
            }

            // The dialog runs on the primary thread, and the completion source carries its
            // DialogResult or exception back to the awaiting provider.
            var tcs = new TaskCompletionSource<DialogResult>();
            APEnvironment.Engine.InvokeInPrimaryThread(new Action(DisplayExternalLoginDialog), null, true);
            return tcs.Task;

            void DisplayExternalLoginDialog()
            {
                try
                {
                    var result = APEnvironment.ZaldetorWorkflowUIService.DisplayExternalLoginDialog(loginUrl, token);
                    tcs.TrySetResult(result);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            }
        }

        /// <summary>
        /// Asks the login services, on the primary thread, to handle a server login: first every
        /// service's silent LoginRequired, then, only if none set Handled, every service's
        /// InteractiveLoginRequired. The first service to set Handled ends the search and its args
        /// become the result; if none does, the task completes with null.
        /// </summary>
        private Task<ZaldetorServerLoginRequiredEventArgs> TriggerServerLoginRequiredAsync(Uri url, CancellationToken token)
        {
            TaskCompletionSource<ZaldetorServerLoginRequiredEventArgs> tcs = new TaskCompletionSource<ZaldetorServerLoginRequiredEventArgs>();
            APEnvironment.Engine.InvokeInPrimaryThread(new Action(TriggerServerLoginRequired), null, true);
            return tcs.Task;

            void TriggerServerLoginRequired()
            {
                try
                {
                    // One args object is shared by both passes, so whatever a service sets in the
                    // first pass is visible to the services in the second.
                    var args = new ZaldetorServerLoginRequiredEventArgs(url, token);
                    foreach (var login in APEnvironment.ZALDETORAuthService)
                    {
                        login.LoginRequired(args);
                        if (args.Handled)
                        {
                            tcs.TrySetResult(args);
                            return;
                        }
                    }

                    // Provide a second chance to go interactive
                    foreach (var login in APEnvironment.ZALDETORAuthService)
                    {
                        login.InteractiveLoginRequired(args);
                        if (args.Handled)
                        {
                            tcs.TrySetResult(args);
                            return;
                        }
                    }

                    tcs.TrySetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            }
        }

        /// <summary>
        /// Same two-pass search as TriggerServerLoginRequiredAsync but for proxy credentials,
        /// except that a service can set IsCancelled, which cancels the task instead of returning
        /// args.
        /// </summary>
        private Task<ZaldetorProxyLoginRequiredEventArgs> TriggerProxyLoginRequiredAsync(Uri url, CancellationToken token)
        {
            TaskCompletionSource<ZaldetorProxyLoginRequiredEventArgs> tcs = new TaskCompletionSource<ZaldetorProxyLoginRequiredEventArgs>();
            APEnvironment.Engine.InvokeInPrimaryThread(new Action(TriggerProxyLoginRequired), null, true);
            return tcs.Task;

            void TriggerProxyLoginRequired()
            {
                try
                {
                    var args = new ZaldetorProxyLoginRequiredEventArgs(url, token);

                    foreach (var login in APEnvironment.ZALDETORProxyProviderService)
                    {
                        login.LoginRequired(args);

                        // IsCancelled is checked before Handled, so args with both flags set give
                        // a cancelled task.
                        if (args.IsCancelled)
                        {
                            tcs.TrySetCanceled();
                            return;
                        }

                        if (args.Handled)
                        {
                            tcs.TrySetResult(args);
                            return;
                        }

                    }

                    // Provide a second chance to go interactive
                    foreach (var login in APEnvironment.ZALDETORProxyProviderService)
                    {
                        login.InteractiveLoginRequired(args);

                        if (args.IsCancelled)
                        {
                            tcs.TrySetCanceled();
                            return;
                        }

                        if (args.Handled)
                        {
                            tcs.TrySetResult(args);
                            return;
                        }

                    }

                    tcs.TrySetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            }
        }
    }
}

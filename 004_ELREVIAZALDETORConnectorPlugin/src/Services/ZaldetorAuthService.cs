/*
 * Answers the connector's login requests for a server. Stored credentials are offered silently
 * when present, and the interactive path shows a login dialog prefilled with the last username
 * entered for that server. Any failed login deletes the stored credentials and forgets the
 * remembered username, and credentials are saved only after a successful interactive login that
 * the user chose to keep. Logout ends the server session and then clears both stores.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

// ReSharper disable PossibleMultipleEnumeration

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Implements handlers for the LoginRequired events used to automatically login to a server as a configured user
    /// </summary>
    [TypeGuid("{38D246EF-1151-43C5-BBC1-2F2BC0E8AF51}")]
    public class ZaldetorAuthService : ICASAuthService
    {
        /// <summary>
        /// Last username entered per server in this session, used only to prefill the login dialog;
        /// keys are the URLs as received in the events.
        /// </summary>
        private readonly Dictionary<Uri, string> _usernames =
            new Dictionary<Uri, string>();

        /// <inheritdoc />
        public void Logout(Uri serverUrl)
        {
            if (serverUrl == null)
            {
                throw new ArgumentNullException(nameof(serverUrl));
            }

            // The URL is normalized first, so the client lookup, credential deletion and username
            // removal all use the base URL.
            serverUrl = APEnvironment.ZALDETORBaseService.GetServerBaseUrl(serverUrl);

            var client = APEnvironment.ZaldetorConnectionService.GetClient(serverUrl, false);
            if (client == null)
            {
                // Already logged out
            }
            else
            {
                // If the server logout throws, the exception propagates before the stored
                // credentials and the remembered username are removed.
                client.LogoutAsync().AwaitMessageLoop(bThrowException: true);
            }

            APEnvironment.OptionsHelper.ServerCredentials.DeleteCredentials(serverUrl);

            _usernames.Remove(serverUrl);
        }

        public IDictionary<Uri, string> GetKnownUsernames()
        {
            // Reads from the persistent credential store, not from the session's remembered
            // usernames.
            return APEnvironment.OptionsHelper.ServerCredentials.GetServerAndUsers();
        }

        private void LoginSuccessSaveAuth(ZaldetorServerLoginRequiredEventArgs e)
        {
            // The server is stored as its AbsoluteUri string.
            var authInfo = new IOptionsHelper.DecryptedStoredCredentials
            {
                ServerUrl = e.ServerUrl.AbsoluteUri, Username = e.UserName, Password = e.Password
            };

            APEnvironment.OptionsHelper.ServerCredentials.SaveCredentials(authInfo);
        }

        private void LoginFailure(ZaldetorServerLoginRequiredEventArgs e)
        {
            APEnvironment.OptionsHelper.ServerCredentials.DeleteCredentials(e.ServerUrl);

            _usernames.Remove(e.ServerUrl);
        }

        /// <inheritdoc />
        public void LoginRequired(ZaldetorServerLoginRequiredEventArgs e)
        {
            var auth = APEnvironment.OptionsHelper.ServerCredentials.GetCredentialsFor(e.ServerUrl);

            // Without stored credentials the event is left untouched, so Handled stays false.
            if (auth != null)
            {
                // No success callback is given because these credentials are already stored; a
                // failure deletes them.
                e.ProvideCredentials(auth.Username, auth.Password, null,
                    LoginFailure);
            }
        }

        /// <inheritdoc />
        /// <remarks>This is a service hook called by the ZALDETOR Connector.</remarks>
        public void InteractiveLoginRequired(ZaldetorServerLoginRequiredEventArgs e)
        {
            // Prefills with the last username entered for this URL, or the operating system user
            // name when none is remembered.
            _usernames.TryGetValue(e.ServerUrl, out var lastUsername);
            var loginData =
                APEnvironment.ZaldetorWorkflowUIService.ShowLogin(e.ServerUrl, lastUsername ?? Environment.UserName);
            // A null dialog result means the user backed out; Cancel marks the event as handled
            // and cancelled.
            if (loginData == null)
            {
                e.Cancel();
                return;
            }

            // Remembered before the login result is known; LoginFailure removes it again if the
            // login fails.
            _usernames[e.ServerUrl] = loginData.Username;

            if (loginData.SaveAuthentication)
            {
                e.ProvideCredentials(loginData.Username, loginData.Password, LoginSuccessSaveAuth,
                    LoginFailure);
            }
            else
            {
                e.ProvideCredentials(loginData.Username, loginData.Password, null,
                    LoginFailure);
            }
        }
    }
}

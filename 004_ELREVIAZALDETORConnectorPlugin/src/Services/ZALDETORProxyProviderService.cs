/*
 * Answers proxy authentication requests. LoginRequired offers credentials stored per proxy URI
 * without user interaction, and InteractiveLoginRequired asks through the proxy login dialog.
 * Callbacks handed to ProvideCredentials store credentials after success, when the user asked to
 * save them. After failure they delete the stored entry for that proxy.
 */
using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	[SystemInterface("ELREVIA.ZALDETOR.Connector.Plugin.Services.ICASProxyProviderService")]
	[TypeGuid("{218A1581-0913-43FE-A6F2-D094C381563E}")]
	class ZALDETORProxyProviderService : ICASProxyProviderService
	{
		public void InteractiveLoginRequired(ZaldetorProxyLoginRequiredEventArgs e)
		{
			LoginData loginData = APEnvironment.ZaldetorWorkflowUIService.ShowProxyLogin(e.ProxyUrl);
			// A null dialog result cancels the authentication request.
			if (loginData == null)
			{
				e.Cancel();
			}
			else
			{
				// The success callback is passed only when saving was requested, while the failure
				// callback is passed in both cases.
				if (loginData.SaveAuthentication)
				{
					e.ProvideCredentials(loginData.Username, loginData.Password, SaveOnAuthSuccess, DeleteStoredOnAuthFailure);
				}
				else
				{
					e.ProvideCredentials(loginData.Username, loginData.Password, null, DeleteStoredOnAuthFailure);
				}
			}
		}

/// <summary>
/// Incomplete data is not stored: a null proxy URL, or a blank user name or password, returns
/// without saving. Entries are keyed by the URL's AbsoluteUri.
/// </summary>
private void SaveOnAuthSuccess(ZaldetorProxyLoginRequiredEventArgs args)
        {
            if (args.ProxyUrl == null || string.IsNullOrWhiteSpace(args.UserName) || string.IsNullOrWhiteSpace(args.Password))
            {
                return;
            }

			var credential = new IOptionsHelper.DecryptedStoredCredentials
			{
				ServerUrl = args.ProxyUrl.AbsoluteUri,
				Username = args.UserName,
				Password = args.Password
			};
			APEnvironment.OptionsHelper.ProxyCredentials.SaveCredentials(credential);
        }

		public void LoginRequired(ZaldetorProxyLoginRequiredEventArgs e)
		{
			var provider = TryGetProxyInformationFor(e.ProxyUrl);
			// With nothing stored, the request is left untouched.
			if (provider != null)
			{
				// No success callback, because these credentials already came from the store.
				e.ProvideCredentials(provider.Username, provider.Password, null, DeleteStoredOnAuthFailure);
			}
		}

        /// <summary>
        /// Removes the stored entry for the proxy, so LoginRequired no longer offers credentials
        /// that failed.
        /// </summary>
        private void DeleteStoredOnAuthFailure(ZaldetorProxyLoginRequiredEventArgs args)
        {
            DeleteStoredProxyInformation(args.ProxyUrl);
        }

        /// <summary>
        /// Returns null when no credentials are stored for the URI.
        /// </summary>
        public IProxyProvider TryGetProxyInformationFor(Uri uri)
		{
			var result = APEnvironment.OptionsHelper.ProxyCredentials.GetCredentialsFor(uri);
			if (result != null)
			{
				return new ProxyProvider(uri, result.Username, result.Password);
			}

			return null;
		}

		public void DeleteStoredProxyInformation(Uri uri)
		{
			APEnvironment.OptionsHelper.ProxyCredentials.DeleteCredentials(uri);
		}
	}
}

/*
 * Contract for stored options: whether boot apps are assigned on download, loading and saving
 * dialog state, and a list of recent server URLs. It also exposes two credential stores, one for
 * servers and one for proxies, each keyed by server URL, plus a call that removes all stored
 * credentials.
 */
using System;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
	public interface IOptionsHelper
	{
		bool AssignServerBootAppsOnDownload { get; set; }
		void LoadDialogStates();
		void SaveDialogStates();

		IReadOnlyList<string> GetRecentServerUrls();
		void AddRecentServerUrl(Uri url);

		public class DecryptedStoredCredentials
		{
			public string ServerUrl { get; set; }
			public string Username { get; set; }
			public string Password { get; set; }
		}

		public interface ICredentialsManager
		{
			DecryptedStoredCredentials GetCredentialsFor(Uri serverUrl);
			void SaveCredentials(DecryptedStoredCredentials cred);
			void DeleteCredentials(Uri serverUrl);
			void DeleteAllCredentials();
			IDictionary<Uri, string> GetServerAndUsers();
			IEnumerable<string> GetKnownServerUrls();
		}

		ICredentialsManager ServerCredentials { get; }
		ICredentialsManager ProxyCredentials { get; }
		void DeleteAllCredentials();
	}
}

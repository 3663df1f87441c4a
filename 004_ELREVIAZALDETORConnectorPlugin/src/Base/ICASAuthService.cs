/*
 * Contract for server login handling: logging out of a server URL, listing known usernames per
 * server, and reacting to normal and interactive login-required events.
 */
using System;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	public interface ICASAuthService
	{
		void Logout(Uri serverUrl);
		IDictionary<Uri, string> GetKnownUsernames();
		void LoginRequired(ZaldetorServerLoginRequiredEventArgs args);
		void InteractiveLoginRequired(ZaldetorServerLoginRequiredEventArgs args);
	}
}

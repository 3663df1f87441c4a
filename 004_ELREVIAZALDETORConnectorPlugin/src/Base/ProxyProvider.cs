/*
 * Immutable holder for a proxy address and its username and password, all set once in the
 * constructor.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	public class ProxyProvider : IProxyProvider
	{
		public ProxyProvider(Uri uri, string username, string password)
		{
			this.Uri = uri;
			this.Username = username;
			this.Password = password;
		}

		public Uri Uri { get; private set; }
		public string Username { get; private set; }
		public string Password { get; private set; }
	}
}

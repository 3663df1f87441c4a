/*
 * Supplies proxy credentials to requests and websockets whose base URL goes through the system
 * default proxy. A session first uses its own last credentials, then a provider-wide cache keyed
 * by base URL. Only when both are empty does it prompt the host with the proxy's address.
 * Credentials enter the cache only on HandleSuccess; HandleFailureAsync removes them and prompts
 * again, and Logout drops the cache entry. A static set of clients with a prompt running keeps
 * nested requests from prompting again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	public class ZaldetorProxyAuthenticationProvider : IZaldetorProxyAuthProvider
	{
		private class ZaldetorProxyAuthProviderSession : IZaldetorAuthenticationProviderSession
		{
			/// <summary>
			/// Shared by all sessions of all providers. It holds a client while a prompt for it is
			/// running.
			/// </summary>
			private static readonly HashSet<IBasicClientAuthCallback> _recursiveDuringLogin = new HashSet<IBasicClientAuthCallback>();

			private readonly ZaldetorProxyAuthenticationProvider _parent;
			private readonly IBasicClientAuthCallback _client;
			/// <summary>
			/// The credentials this session last used. They are null after success or failure, so
			/// the next request looks in the cache first.
			/// </summary>
			private ZaldetorProxyLoginRequiredEventArgs _lastArgs = null;

			public ZaldetorProxyAuthProviderSession(ZaldetorProxyAuthenticationProvider parent, IBasicClientAuthCallback client)
			{
				if (parent == null)
					throw new ArgumentNullException(nameof(parent));
				if (client == null)
					throw new ArgumentNullException(nameof(client));
				_parent = parent;
				_client = client;
			}

			/// <summary>
			/// Returns true without prompting if a prompt for this client is already running. It
			/// returns false when no proxy applies or the user cancels, and true after storing new
			/// credentials in _lastArgs.
			/// </summary>
			private async Task<bool> TryGetProxyCredentialsAsync(CancellationToken token)
			{
				lock (_recursiveDuringLogin)
				{
					var bitemToAdd = _recursiveDuringLogin.Add(_client);
					if (!bitemToAdd)
						return true;
				}
				try
				{
					var proxy = WebRequest.DefaultWebProxy.GetProxy(_client.BaseUrl);
					if (proxy == null)
						return false;
					var authres = await _parent._loginRequiredHandler(proxy, token);
					if (authres == null || authres.IsCancelled)
						return false;
					_lastArgs = authres;
					authres.SuccessCallback?.Invoke(authres);
					return true;
				}
				finally
				{
					lock (_recursiveDuringLogin)
					{
						_recursiveDuringLogin.Remove(_client);
					}
				}
			}

			/// <summary>
			/// Bypassed or direct base URLs pass with no credentials. Otherwise, a cache hit fills
			/// _lastArgs and the request gets those credentials. A miss leads to a prompt, and a
			/// cancel makes the request return false.
			/// </summary>
			public async Task<bool> NewRequestAsync(HttpWebRequest request, CancellationToken token)
			{
				var orgClientUri = _client.BaseUrl;
				// Can't find the right api to check for 2 state bypass flags. One set by "WebRequest" and one set by "HttpWebRequest"
				if (WebRequest.DefaultWebProxy.IsBypassed(orgClientUri) || WebRequest.DefaultWebProxy.GetProxy(orgClientUri) == null)
					return true;
				var haveCredentials = _lastArgs != null || _parent._ramCache.TryGetValue(orgClientUri, out _lastArgs); // Try memory cache
				if (!haveCredentials)
					haveCredentials = await TryGetProxyCredentialsAsync(token);
				// The nested-prompt path can return true with _lastArgs still null; such a request
				// goes on without credentials.
				if (haveCredentials && _lastArgs == null)
					return true;
				if (haveCredentials)
				{
					request.Proxy.Credentials = new NetworkCredential
					{
						UserName = _lastArgs.UserName,
						Password = _lastArgs.Password
					};
					return true;
				}
				return false;
			}

			/// <summary>
			/// Follows the same order as the HTTP overload, but sets the credentials on the
			/// websocket's proxy options.
			/// </summary>
			public async Task<bool> NewRequestAsync(ClientWebSocket webSocket, bool internalAuthCall, CancellationToken token)
			{
				var orgClientUri = _client.BaseUrl;
				// Can't find the right api to check for 2 state bypass flags. One set by "WebRequest" and one set by "HttpWebRequest"
				if (WebRequest.DefaultWebProxy.IsBypassed(orgClientUri) || WebRequest.DefaultWebProxy.GetProxy(orgClientUri) == null)
					return true;
				var haveCredentials = _lastArgs != null || _parent._ramCache.TryGetValue(orgClientUri, out _lastArgs); // Try memory cache
				if (!haveCredentials)
					haveCredentials = await TryGetProxyCredentialsAsync(token);
				if (haveCredentials && _lastArgs == null)
					return true;
				if (haveCredentials)
				{
					webSocket.Options.Proxy.Credentials = new NetworkCredential
					{
						UserName = _lastArgs.UserName,
						Password = _lastArgs.Password
					};
					return true;
				}
				return false;
			}

			/// <summary>
			/// Reports failure on the credentials just used and forgets them in both the session
			/// and the cache so they are not reused, then prompts again. The result says whether
			/// the request may go on.
			/// </summary>
			public Task<bool> HandleFailureAsync(HttpWebResponse response, CancellationToken token)
			{
				_lastArgs?.FailureCallback?.Invoke(_lastArgs);
				_lastArgs = null;
				_parent._ramCache.TryRemove(_client.BaseUrl, out _); // Remove any failing credentials from cache
				return TryGetProxyCredentialsAsync(token);
			}

			/// <summary>
			/// Credentials that worked are cached under the base URL, so later sessions for that
			/// URL on this provider reuse them without prompting.
			/// </summary>
			public void HandleSuccess()
			{
				_lastArgs?.SuccessCallback?.Invoke(_lastArgs);
				if (_lastArgs != null)
				{
					_parent._ramCache[_client.BaseUrl] = _lastArgs;
				}
				_lastArgs = null;
			}
		}

		private readonly Func<Uri, CancellationToken, Task<ZaldetorProxyLoginRequiredEventArgs>> _loginRequiredHandler;
		/// <summary>
		/// Provider-wide cache of credentials that have succeeded, keyed by client base URL. It is
		/// a concurrent dictionary, so sessions can read and write it from different threads.
		/// </summary>
		private readonly ConcurrentDictionary<Uri, ZaldetorProxyLoginRequiredEventArgs> _ramCache = new ConcurrentDictionary<Uri, ZaldetorProxyLoginRequiredEventArgs>();

		public ZaldetorProxyAuthenticationProvider(Func<Uri, CancellationToken, Task<ZaldetorProxyLoginRequiredEventArgs>> loginRequiredHandler)
		{
			this._loginRequiredHandler = loginRequiredHandler ?? throw new ArgumentNullException(nameof(loginRequiredHandler));
		}

		public IZaldetorAuthenticationProviderSession CreateSession(IBasicClientAuthCallback client)
		{
			return new ZaldetorProxyAuthProviderSession(this, client);
		}

		/// <summary>
		/// Removes only the cached entry. A session that still holds _lastArgs keeps using those
		/// credentials until its next success or failure.
		/// </summary>
		public void Logout(IBasicClientAuthCallback client)
		{
			_ramCache.TryRemove(client.BaseUrl, out _);
		}
	}
}

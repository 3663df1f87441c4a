/*
 * Authenticates requests with a session cookie. Each Session attaches the shared cookie container
 * to outgoing HTTP requests and websockets, and starts a login loop when the base URL has no auth
 * cookie. The loop asks the host for credentials and posts them with a PKCE challenge to
 * api/db/token. An OK reply that leaves the auth cookie ends the loop. An Accepted reply starts a
 * websocket MFA exchange, in which the user logs in through a dialog and the server's session
 * token becomes the cookie. A static per-client set keeps a login from starting again while one is
 * already running for that client.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.UserAuthentication;
using ELREVIA.ZALDETOR.AutomationServerCommon.Token;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	/// <summary>
	/// Signs in with a cookie named zaldetor_authentication, kept in one static container shared by
	/// every provider and client in the process.
	/// </summary>
	public class CookieAuthenticationProvider : IAuthenticationProvider
	{
		private static readonly CookieContainer CookieContainer = new CookieContainer();

		private const string AuthCookieName = "zaldetor_authentication";
		private const string MfaSessionTokenHeader = "Sec-Zaldetor-Mfa-Session-Token";
		private const string ExternalClientAuthSubProtocolName = "externalclientauth.elrevia.com";
		/// <summary>
		/// Custom close codes. The first is sent by this client when the user cancels the dialog,
		/// and both are compared against the close status the server sends.
		/// </summary>
		private const WebSocketCloseStatus UserCanceledCloseStatus = (WebSocketCloseStatus)4410;
		private const WebSocketCloseStatus LoginTimeoutCloseStatus = (WebSocketCloseStatus)4408;

		private class Session : IZaldetorAuthenticationProviderSession
		{
			/// <summary>
			/// Static and shared by every session, keyed by client callback. A client stays in the
			/// set while its login runs. A new request during that time proceeds without starting
			/// another login, and a failure during that time returns false instead of prompting
			/// again.
			/// </summary>
			private static readonly HashSet<IBasicClientAuthCallback> RecursiveDuringLogin = new HashSet<IBasicClientAuthCallback>();

			private readonly CookieAuthenticationProvider _parent;
			private readonly IBasicClientAuthCallback _client;

			/// <summary>
			/// Holds the credentials of the last login attempt, whose callbacks fire when a later
			/// request succeeds or fails. It is cleared after success.
			/// </summary>
			private ZaldetorServerLoginRequiredEventArgs _lastArgs;

			public Session(CookieAuthenticationProvider parent, IBasicClientAuthCallback client)
			{
				_parent = parent ?? throw new ArgumentNullException(nameof(parent));
				_client = client ?? throw new ArgumentNullException(nameof(client));
			}

			/// <summary>
			/// The container is attached before the check so the request carries whatever cookies
			/// exist. A login runs only when the auth cookie is missing.
			/// </summary>
			public Task<bool> NewRequestAsync(HttpWebRequest request, CancellationToken token)
			{
				request.CookieContainer = CookieContainer;
				if (CookieAuthenticationProvider.HaveAuthCookie(_client))
					return Task.FromResult(true);
				return TryLoginAsync(token);
			}

			/// <summary>
			/// An internal auth call still gets the cookie container but never triggers the cookie
			/// check or a login.
			/// </summary>
			public Task<bool> NewRequestAsync(ClientWebSocket webSocket, bool internalAuthCall, CancellationToken token)
			{
				webSocket.Options.Cookies = CookieContainer;
				if (internalAuthCall)
					return Task.FromResult(true);
				if (CookieAuthenticationProvider.HaveAuthCookie(_client))
					return Task.FromResult(true);
				return TryLoginAsync(token);
			}

			/// <summary>
			/// Reports the failure against the last credentials and expires the base URL's cookies
			/// before deciding anything. If this client is already inside a login, it returns false
			/// rather than nesting a second prompt.
			/// </summary>
			public Task<bool> HandleFailureAsync(HttpWebResponse response, CancellationToken token)
			{
				_lastArgs?.FailureCallback?.Invoke(_lastArgs);
				DropAllCookies(_client);
				lock (RecursiveDuringLogin)
				{
					if (RecursiveDuringLogin.Contains(_client))
						return Task.FromResult(false); // Don't attempt further login
				}
				return TryLoginAsync(token);
			}

			/// <summary>
			/// Fires the success callback of the credentials that led here, then clears them so a
			/// later failure is not reported against them.
			/// </summary>
			public void HandleSuccess()
			{
				_lastArgs?.SuccessCallback?.Invoke(_lastArgs);
				_lastArgs = null;
			}

			private async Task<bool> TryLoginAsync(CancellationToken token)
			{
				lock (RecursiveDuringLogin)
				{
					// Add returns false when a login for this client is already running. Returning
					// true lets the caller go on without starting a second one.
					if (!RecursiveDuringLogin.Add(_client))
						return true;
				}
				try
				{
					// Repeats until login succeeds; a cancelled or null prompt result ends it by
					// throwing ZALDETORUserCanceledException.
					for (;;)
					{
						var authRes = await _parent._loginRequiredHandler(_client.BaseUrl, token);
						if (authRes == null || authRes.IsCancelled)
							throw new ZALDETORUserCanceledException(Resources.ErrorLoginCanceled);
						// A new verifier is made for each attempt. Only its challenge is sent with
						// the token request; the verifier itself goes in the MFA request later.
						var pckeVerifier = PkceHelper.CreateNewPkceVerifier();
						var pkceChallenge = PkceHelper.ToPkceChallenge(pckeVerifier);
						HttpWebResponse result = null;
						try
						{
							var loginData = new LoginModelBinding { username = authRes.UserName, password = authRes.Password };
							result = await _client.PostJsonAsyncForCallback("Sec-Zaldetor-Pkce-Code-Challenge", pkceChallenge, "api/db/token", loginData, token).ConfigureAwait(false);
						}
						catch (Exception ae) when (ae is ZaldetorForbiddenException || ae is UnauthorizedAccessException)
						{
							// Forbidden or unauthorized errors are recorded as messages and leave
							// result null. That reaches the failure callback below and then a new
							// prompt.
							ZALDETORMessage.CreateAndAddExceptionMessage("Authentication", ae, -1, Guid.Empty);
						}
						// A null result, a status other than OK or Accepted, or an OK without the
						// auth cookie all fall through to the failure callback and loop back to
						// the prompt.
						switch (result?.StatusCode)
						{
							case HttpStatusCode.OK:
								if (CookieAuthenticationProvider.HaveAuthCookie(_client))
								{
									_lastArgs = authRes;
									authRes.SuccessCallback?.Invoke(authRes);
									return true;
								}
								break;
							case HttpStatusCode.Accepted:
								_lastArgs = authRes; // You should only try the same password once, regardless of outcome of MFA
								authRes.SuccessCallback?.Invoke(authRes);
								if (await TryMfaWebSocketHandshake(result, pckeVerifier, token))
									return true;
								result = null;
								continue;
						}
						authRes.FailureCallback?.Invoke(authRes);
						result = null;
					}
				}
				finally
				{
					// Runs however the loop ends, including the cancel exception, so later
					// requests for this client can log in again.
					lock (RecursiveDuringLogin)
					{
						RecursiveDuringLogin.Remove(_client);
					}
				}
			}

			/// <summary>
			/// Reads the MFA session token from the Accepted reply and opens a websocket that
			/// carries it as a header and a subprotocol. It then sends the PKCE verifier and the
			/// client name, and expects an MfaAuthResponse holding a login UI URL. While a dialog
			/// shows that URL, a background read waits for the server's next frame. A success frame
			/// stores its session token as the auth cookie and returns true; a cancel, timeout,
			/// server close or unexpected frame throws.
			/// </summary>
			private async Task<bool> TryMfaWebSocketHandshake(HttpWebResponse webResponse, string pkceVerifier, CancellationToken outerToken)
			{
				// A linked source lets the handshake cancel its own read and dialog without
				// cancelling the caller's token.
				using var handshakeCts = CancellationTokenSource.CreateLinkedTokenSource(outerToken);
				var token = handshakeCts.Token;
				var sessionToken = webResponse.Headers[MfaSessionTokenHeader];
				if (string.IsNullOrWhiteSpace(sessionToken))
					throw new ZALDETORUnexpectedErrorException(HttpStatusCode.Accepted, "Server did not send MFA token header");

				var wsSocketUrl = CreateExternalAuthSocketUrl();
				using var webSocket = await _client.ConnectWebSocketAsync(wsSocketUrl, (options) =>
				{
					// Add MFA token by http header since it doesn't impose an algorithm choice on the server
					options.SetRequestHeader(MfaSessionTokenHeader, sessionToken);
					// We also add a subprotocol, since it's an standard header that might be treated differently by some proxies and firewalls
					options.AddSubProtocol(ExternalClientAuthSubProtocolName);
				}, token);
				// The server must echo the requested subprotocol, or the handshake is aborted.
				if (webSocket.SubProtocol != ExternalClientAuthSubProtocolName)
					throw new System.Net.ProtocolViolationException("Invalid websocket sub protocol " + webSocket.SubProtocol);
				using var socket = new ExternalMfaFrameSocket(webSocket, 65536);
				await socket.SendFrameAsync(new MfaAuthRequest { MfaClientFlowVersion = AuthenticationConstants.MfaProtocolVersion, ClientName = GetClientName(), CodeVerifier = pkceVerifier }, token);
				var response = await socket.ReadFrameAsync(token);

				// Happy case, we have everything we need
				if (response is MfaAuthResponse mfaAuthResponse)
				{
					var showDialogUrl = mfaAuthResponse.LoginUiUrl;
					// The read starts before the dialog so the server's final frame is received
					// while the user is still in the dialog. When the read ends either way it
					// cancels the handshake token, which is also the token passed to the dialog.
					var readerTask = Task.Run(async () =>
					{
						try
						{
							return await socket.ReadFrameAsync(token);
						}
						finally
						{
							handshakeCts.Cancel(); // Don't leave any zombie websockets around
						}
					});
					var dlgResult = await _parent._displayExternalLoginDialog(showDialogUrl, token);
					if (dlgResult == DialogResult.Cancel)
					{
						// The close is sent with the outer token because the handshake token is
						// about to be cancelled. The pending read is then stopped and its error
						// discarded.
						await CloseWithTimeout(socket, outerToken, UserCanceledCloseStatus).ConfigureAwait(false);
						handshakeCts.Cancel();
						try
						{
							await readerTask;
						}
						catch(Exception /*original message is user requested cancel*/)
						{
						}
						DropAllCookies(_client);
						throw new ZALDETORUserCanceledException(Resources.ErrorLoginCanceled);
					}
					// The dialog was not cancelled, so the frame the server sent at the end of the
					// login decides the outcome.
					response = await readerTask;
					if (response is MfaAuthSuccess success)
					{
						// After this, HaveAuthCookie is true for the base URL, so NewRequestAsync
						// stops asking for a login.
						SetAuthCookie(_client, success.SessionToken);
						// We are now authenticated. Always make sure websocket closes timely without blocking request
						await CloseWithTimeout(socket, outerToken).ConfigureAwait(false);
						return true;
					}
				}
				// Either the first reply or the frame after the dialog can be a close message.
				// Cookies are dropped and the server's code is echoed back before the exception is
				// chosen.
				if (response is IWebSocketCloseMessage closeMessage)
				{
					DropAllCookies(_client);
					await CloseWithTimeout(socket, outerToken, closeMessage.CloseStatus).ConfigureAwait(false);
					if (closeMessage.CloseStatus == UserCanceledCloseStatus)
						throw new ZALDETORUserCanceledException(Resources.ErrorLoginCanceled);
					if (closeMessage.CloseStatus == LoginTimeoutCloseStatus)
						throw new TimeoutException(Resources.LoginTimeoutErrorMessage);
					var msg = $"Server closed authentication unexpectedly: {closeMessage.CloseStatus}";
					ZALDETORMessage.CreateAndAddErrorMessage(msg);
					throw new UnauthorizedAccessException(msg);
				}
				// Any other frame type, including a post-dialog frame that is neither success nor
				// close, ends the handshake with InvalidPayloadData.
				var msg2 = "Server returned invalid reply " + response.GetType().Name;
				await CloseWithTimeout(socket, outerToken, WebSocketCloseStatus.InvalidPayloadData).ConfigureAwait(false);
				ZALDETORMessage.CreateAndAddErrorMessage(msg2);
				throw new UnauthorizedAccessException(msg2);
			}

			/// <summary>
			/// Closes websocket connection with a very short timeout
			/// </summary>
			private async Task CloseWithTimeout(IExternalMfaFrameSocket socket, CancellationToken token, WebSocketCloseStatus closeStatus = WebSocketCloseStatus.NormalClosure)
			{
				try
				{
					using var tcs = CancellationTokenSource.CreateLinkedTokenSource(token);
					tcs.CancelAfter(TimeSpan.FromSeconds(15)); // Try close within short time
					// Only a normal closure sends a reason text; other statuses send an empty one.
					var closeReason = closeStatus == WebSocketCloseStatus.NormalClosure ? "byebye" : "";
					await socket.CloseOutputAsync(closeStatus, closeReason, tcs.Token).ConfigureAwait(false);
				}
				catch (Exception)
				{
					// Ignore is actually expected to timeout
				}
			}

			private Uri CreateExternalAuthSocketUrl()
			{
				// The host and any non-default port are taken from the base URL.
				var ub = new UriBuilder
				{
					Scheme = "wss://",
					Host = _client.BaseUrl.Host,
					Port = _client.BaseUrl.IsDefaultPort ? -1 : _client.BaseUrl.Port,
					Path = "/api/ws/externalclientmfa"
				};
				return ub.Uri;
			}

			private static string GetClientName()
			{
				return string.Format(Resources.MfaClientNameConnector, Environment.MachineName);
			}
		}

		/// <summary>
		/// Host callbacks. The first prompts for credentials for a base URL, and a null or
		/// cancelled result ends the login. The second shows the MFA login URL and returns the
		/// dialog result.
		/// </summary>
		private readonly Func<Uri, CancellationToken, Task<ZaldetorServerLoginRequiredEventArgs>> _loginRequiredHandler;
		private readonly Func<string, CancellationToken, Task<DialogResult>> _displayExternalLoginDialog;

		public CookieAuthenticationProvider(Func<Uri, CancellationToken, Task<ZaldetorServerLoginRequiredEventArgs>> loginRequiredHandler, Func<string, CancellationToken, Task<DialogResult>> displayExternalLoginDialog)
		{
			_loginRequiredHandler = loginRequiredHandler ?? throw new ArgumentNullException(nameof(loginRequiredHandler));
			_displayExternalLoginDialog = displayExternalLoginDialog ?? throw new ArgumentNullException(nameof(displayExternalLoginDialog));
		}

		internal static CookieContainer CookieContainerForTestOnly => CookieContainer;

		/// <summary>
		/// Checks only the named auth cookie among the cookies the container would send to the base
		/// URL.
		/// </summary>
		private static bool HaveAuthCookie(IBasicClientAuthCallback client)
		{
			var cookies = CookieContainer.GetCookies(client.BaseUrl);
			return cookies[AuthCookieName] != null;
		}

		/// <summary>
		/// Discard makes it a session cookie. The root path and the base host let every request to
		/// that host carry it, and Secure limits it to HTTPS.
		/// </summary>
		private static void SetAuthCookie(IBasicClientAuthCallback client, string cookieValue)
		{
			var cookie = new Cookie(AuthCookieName,
				cookieValue, "/", client.BaseUrl.Host)
			{
				Discard = true,
				HttpOnly = true,
				Secure = true
			};
			CookieContainer.Add(client.BaseUrl, cookie);
		}

		public IZaldetorAuthenticationProviderSession CreateSession(IBasicClientAuthCallback client)
		{
			return new Session(this, client);
		}

		/// <summary>
		/// Without an auth cookie it does nothing. Otherwise it deletes the server token, reports
		/// success or a warning with the error text, and drops the cookies whether or not the
		/// delete worked.
		/// </summary>
		public async Task LogoutAsync(IBasicClientAuthCallback client)
		{
			if (client == null)
				throw new InvalidOperationException(Resources.InternalErrorNoClientSpecified);
			if (HaveAuthCookie(client))
			{
				try
				{
					await client.DeleteAsyncForCallback("api/db/token", true);
					ZALDETORMessage.CreateAndAddMessage(string.Format(Resources.CookieAuthenticationProviderLogoutFromServerSuccessfulMessage, client.BaseUrl));
				}
				catch (Exception ex)
				{
					ZALDETORMessage.CreateAndAddMessage(
						string.Format(Resources.CookieAuthenticationProviderLogoutFailedErrorMessage, client.BaseUrl, ex.Message),
						severity: _3S.ElreVia.Core.Messages.Severity.Warning);
				}
				DropAllCookies(client);
			}
		}

		/// <summary>
		/// Expires every cookie for the base URL, not only the auth cookie.
		/// </summary>
		private static void DropAllCookies(IBasicClientAuthCallback client)
		{
			foreach (Cookie cookie in CookieContainer.GetCookies(client.BaseUrl))
			{
				cookie.Expired = true;
			}
		}
	}
}

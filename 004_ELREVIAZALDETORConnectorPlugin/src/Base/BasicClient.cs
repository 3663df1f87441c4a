using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
// using ELREVIA.ZALDETOR.AutomationServerCommon.Policies; // no such namespace in the repo, and nothing from it is used here
// using ELREVIA.ZALDETOR.AutomationServerCommon.Serialization; // no such namespace in the repo, and nothing from it is used here
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	/// <summary>
	/// This class abstracts the communication with a AC server. It also provides a simple
	/// mechanism for re-authenticating when authentication cookie timed out.
	/// 
	/// JSON serialization and deserialization is done automatically in methods that are suffixed "Json".
	/// </summary>
	public interface IBasicClient
	{
		Uri BaseUrl { get; }
		IAuthenticationProvider Authentication { get; }
		IZaldetorProxyAuthProvider ProxyAuthProvider { get; }
		Task<TReceive> GetJsonAsync<TReceive>(string relativeUrl, bool ignoreUnauthorized = false, CancellationToken token = default) where TReceive : class;
		Task<TReceive> PostJsonAsync<TSend, TReceive>(string relativeUrl, TSend requestData, CancellationToken token = default) where TSend : class where TReceive : class;
		Task<TReceive> PatchJsonAsync<TSend, TReceive>(string relativeUrl, TSend requestData, CancellationToken token = default) where TSend : class where TReceive : class;
		Task<TReceive> PutJsonAsync<TSend, TReceive>(string relativeUrl, TSend requestData, CancellationToken token = default) where TSend : class where TReceive : class;
		/// <summary>
		/// ignoreUnauthorized has no default here, unlike GetJsonAsync.
		/// </summary>
		Task DeleteAsync(string relativeUrl, bool ignoreUnauthorized, CancellationToken token = default);

		Task<TReceive> PostFormReceiveJsonAsync<TReceive>(string relativeUrl, MultipartFormDataContent formContent, CancellationToken token = default) where TReceive : class;
		Task<TReceive> PostStreamReceiveJsonAsync<TReceive>(string relativeUrl, string contentType, Stream data, CancellationToken token = default) where TReceive : class;
		/// <summary>
		/// receiveData reads the response stream and produces the result.
		/// </summary>
		Task<TResponse> PostJsonReceiveStreamAsync<TSend, TResponse>(string relativeUrl, TSend requestData, Func<Stream, Task<TResponse>> receiveData, CancellationToken token = default) where TSend : class;
		Task<HttpWebResponse> GetWebResponseAsync(string relativeUrl, CancellationToken token = default);

		Task LogoutAsync();
		Task<WebSocket> ConnectWebSocketAsync(Uri url, Action<ClientWebSocketOptions> configureOptions, CancellationToken connectToken);
	}

	/// <summary>
	/// Extended interface to the client that is provided to some <see cref="IAuthenticationProvider"/> methods.
	/// In contrast to the public <see cref="IBasicClient"/> interface, this one contains methods for typical
	/// authentication calls. It also does serve the purpose of cutting off an always reference from
	/// any IAuthenticationProvider to the BasicClient instace it was created with, allowing it
	/// to be garbage collected.
	/// </summary>
	public interface IBasicClientAuthCallback
	{
		Task DeleteAsyncForCallback(string relativeUrl, bool ignoreUnauthorized);
		/// <summary>
		/// headerName and headerValue add one extra request header, used by login to send the PKCE
		/// challenge.
		/// </summary>
		Task<HttpWebResponse> PostJsonAsyncForCallback<TSend>(string headerName, string headerValue, string relativeUrl, TSend requestData, CancellationToken token) where TSend : class;
		Uri BaseUrl { get; }
		/// <summary>
		/// Used for the MFA socket; configureOptions runs before connecting.
		/// </summary>
		Task<WebSocket> ConnectWebSocketAsync(Uri url, Action<ClientWebSocketOptions> configureOptions, CancellationToken connectToken);
	}

	/// <summary>
	/// Try do the login session authentication flow.
	/// Implementing instances should register an instance of this to <see cref="BasicClient.Authentication"/>
	/// Consider the session tokens to be valid for at least the lifetime of the client object.
	/// </summary>
	public interface IAuthenticationProvider
	{
		/// <summary>
		/// A session belongs to one client and keeps that client's last login result between
		/// request and outcome.
		/// </summary>
		IZaldetorAuthenticationProviderSession CreateSession(IBasicClientAuthCallback client);
		Task LogoutAsync(IBasicClientAuthCallback client);
	}
}

/*
 * Sends authenticated HTTP requests and WebSocket connects relative to a base URL, and retries
 * each one for as long as the authentication or proxy session asks for another attempt. Public
 * methods choose a body writer and a map from status code to success handler. They then pass
 * through a semaphore shared by all instances, so only one request or connect runs at a time in
 * the process. The IBasicClientAuthCallback members skip that semaphore. On each attempt the code
 * builds a new request, lets both sessions add credentials and sends it; it then runs the matching
 * success handler or turns the status code into an exception or a retry.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Messages.Limits;
using ELREVIA.ZALDETOR.Connector.Plugin.Exceptions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
  public class BasisClient : IBasicClient, IBasicClientAuthCallback
  {
    /// <summary>
    /// Sent as a header on every HTTP request and WebSocket connect. Its value comes from
    /// GetClientIdentifier and is computed once, when the type is first used.
    /// </summary>
    private const string ZaldetorClientHeader = "ZaldetorClient";

    private static readonly string ClientIdentifier = GetClientIdentifier();

    /// <summary>
    /// Optional. It is called with BaseUrl whenever a call reaches the server and is treated as
    /// authenticated, which includes 204 and 404 replies.
    /// </summary>
    private readonly Action<Uri> _authSucceeded;
    /// <summary>
    /// Static with a count of one, so it serializes requests across all BasisClient instances, not
    /// only this one. SemaphoreSlim is not reentrant, so the callback members use the NoSemaphore
    /// paths rather than waiting on it a second time.
    /// </summary>
    private static readonly SemaphoreSlim AuthSerializerSemaphore = new SemaphoreSlim(1);

    private const string ContentTypeJson = "application/json";
    private static readonly Task<bool> TrueTask = Task.FromResult(true);
    /// <summary>
    /// UTF-8 without a byte order mark, so a JSON body starts directly with its first character.
    /// </summary>
    private static readonly UTF8Encoding Utf8Codec = new UTF8Encoding(false);

    /// <summary>
    /// Success map whose handlers return the response itself. The request loop then skips disposing
    /// it, so the caller owns the response and must dispose it. Here 202 and 204 count as success
    /// as well.
    /// </summary>
    private static readonly IReadOnlyDictionary<HttpStatusCode, Func<HttpWebResponse, Task<HttpWebResponse>>>
      HttpWebResponseHandlers = new Dictionary<HttpStatusCode, Func<HttpWebResponse, Task<HttpWebResponse>>>
      {
        {HttpStatusCode.OK, Task.FromResult},
        {HttpStatusCode.Created, Task.FromResult},
        {HttpStatusCode.NoContent, Task.FromResult},
        {HttpStatusCode.Accepted, Task.FromResult}
      };

    /// <summary>
    /// authSucceeded may be null; the other three arguments are required.
    /// </summary>
    public BasisClient(Uri baseUrl, IAuthenticationProvider authProvider, IZaldetorProxyAuthProvider proxyAuthProvider,
      Action<Uri> authSucceeded)
    {
      BaseUrl = baseUrl ?? throw new ArgumentNullException(nameof(baseUrl));
      Authentication = authProvider ?? throw new ArgumentNullException(nameof(authProvider));
      ProxyAuthProvider = proxyAuthProvider ?? throw new ArgumentNullException(nameof(proxyAuthProvider));
      _authSucceeded = authSucceeded;
    }

    public Uri BaseUrl { get; }
    public IAuthenticationProvider Authentication { get; }
    public IZaldetorProxyAuthProvider ProxyAuthProvider { get; }

    /// <summary>
    /// Logs out of the authentication provider first and the proxy provider second; if the first
    /// step throws, the second is skipped.
    /// </summary>
    public async Task LogoutAsync()
    {
      await Authentication.LogoutAsync(this);
      ProxyAuthProvider.Logout(this);
    }

    /// <summary>
    /// With ignoreUnauthorized set, a 401 yields null instead of re-authentication or an exception.
    /// </summary>
    public Task<TReceive> GetJsonAsync<TReceive>(string relativeUrl, bool ignoreUnauthorized = false,
      CancellationToken token = default(CancellationToken)) where TReceive : class =>
      SendWebRequestAsync<object, TReceive>(relativeUrl, "GET", null, null, GetDataAsJsonAsync<TReceive>, ignoreUnauthorized,
        token);

    public Task<TReceive> PostJsonAsync<TSend, TReceive>(string relativeUrl, TSend requestData,
      CancellationToken token = default(CancellationToken))
      where TSend : class where TReceive : class =>
      SendWebRequestAsync<TSend, TReceive>(relativeUrl, "POST", AddDataAsJsonAsync, requestData, GetDataAsJsonAsync<TReceive>,
        false, token);

    public Task<TReceive> PatchJsonAsync<TSend, TReceive>(string relativeUrl, TSend requestData,
      CancellationToken token = default(CancellationToken))
      where TSend : class where TReceive : class =>
      SendWebRequestAsync<TSend, TReceive>(relativeUrl, "PATCH", AddDataAsJsonAsync, requestData, GetDataAsJsonAsync<TReceive>,
        false, token);

    public Task<TReceive> PutJsonAsync<TSend, TReceive>(string relativeUrl, TSend requestData,
      CancellationToken token = default(CancellationToken))
      where TSend : class where TReceive : class =>
      SendWebRequestAsync<TSend, TReceive>(relativeUrl, "PUT", AddDataAsJsonAsync, requestData, GetDataAsJsonAsync<TReceive>,
        false, token);

    /// <summary>
    /// Builds a per-call map in which both 200 and 201 go to handleOk. Other 2xx codes fall to the
    /// status switch in the loop: a 204 yields default, and a 202 raises
    /// ZALDETORUnexpectedErrorException.
    /// </summary>
    private Task<TReceive> SendWebRequestAsync<TRequestData, TReceive>(string relativeUrl, string method,
      Func<HttpWebRequest, TRequestData, Task> prepareRequest, TRequestData requestData,
      Func<HttpWebResponse, Task<TReceive>> handleOk, bool ignoreUnauthorized = false,
      CancellationToken token = default)
    {
      if (handleOk == null)
        throw new ArgumentNullException(nameof(handleOk));

      var handlers = new Dictionary<HttpStatusCode, Func<HttpWebResponse, Task<TReceive>>>
      {
        {HttpStatusCode.OK, handleOk},
        {HttpStatusCode.Created, handleOk}
      };

      return SendWebRequestAsync(relativeUrl, method, prepareRequest, requestData, handlers, ignoreUnauthorized, token);
    }

    private async Task<TReceive> SendWebRequestAsync<TRequestData, TReceive>(string relativeUrl, string method,
      Func<HttpWebRequest, TRequestData, Task> prepareRequest, TRequestData requestData,
      IReadOnlyDictionary<HttpStatusCode, Func<HttpWebResponse, Task<TReceive>>> handlers,
      bool ignoreUnauthorized = false, CancellationToken token = default)
    {
      if (handlers == null)
        throw new ArgumentNullException(nameof(handlers));

      // The wait can be cancelled. If the token cancels here the semaphore was never taken, and
      // the finally block that releases it is not reached.
      await AuthSerializerSemaphore.WaitAsync(token);
      try
      {
        return await SendWebRequestAsyncInternalNoSemaphore(relativeUrl, method, prepareRequest, requestData, handlers,
          ignoreUnauthorized, token);
      }
      finally
      {
        AuthSerializerSemaphore.Release();
      }
    }


    /// <summary>
    /// Used by PostJsonAsyncForCallback: it adds the caller's extra header, then writes Item3 as
    /// the JSON body.
    /// </summary>
    private static Task
      SedHeaderAndAddDataAsJsonAsync<TRequestData>(HttpWebRequest request,
        Tuple<string, string, TRequestData> data)
    {
      request.Headers.Add(data.Item1, data.Item2);
      return AddDataAsJsonAsync(request, data.Item3);
    }

    /// <summary>
    /// Skips the semaphore and returns the raw response for 200, 201, 202 or 204 without disposing
    /// it, so the caller must dispose it.
    /// </summary>
    Task<HttpWebResponse> IBasicClientAuthCallback.PostJsonAsyncForCallback<TRequestData>(string headerName,
      string headerValue, string relativeUrl, TRequestData requestData, CancellationToken token) =>
      SendWebRequestAsyncInternalNoSemaphore<Tuple<string, string, TRequestData>, HttpWebResponse>(relativeUrl, "POST",
        SedHeaderAndAddDataAsJsonAsync<TRequestData>, Tuple.Create(headerName, headerValue, requestData),
        HttpWebResponseHandlers, false, token);

    /// <summary>
    /// Skips the semaphore and takes no cancellation token. Only 200 goes to a success handler; a
    /// 204 completes through the status switch.
    /// </summary>
    Task IBasicClientAuthCallback.DeleteAsyncForCallback(string relativeUrl,
      bool ignoreUnauthorized) =>
      SendWebRequestAsyncInternalNoSemaphore<object, bool>(relativeUrl, "DELETE", null, null,
        new Dictionary<HttpStatusCode, Func<HttpWebResponse, Task<bool>>> {{HttpStatusCode.OK, _ => TrueTask}},
        ignoreUnauthorized);

    /// <summary>
    /// Core request loop, which callers run with or without holding the semaphore. Each pass builds
    /// a new HttpWebRequest, because one cannot be sent twice. It lets the auth and proxy sessions
    /// add credentials and sends the request. It then returns a handler result, throws, or loops
    /// again when a session's HandleFailureAsync asks for a retry.
    /// </summary>
    private async Task<TReceive> SendWebRequestAsyncInternalNoSemaphore<TRequestData, TReceive>(string relativeUrl,
      string method, Func<HttpWebRequest, TRequestData, Task> prepareRequest, TRequestData requestData,
      IReadOnlyDictionary<HttpStatusCode, Func<HttpWebResponse, Task<TReceive>>> successHandlers,
      bool ignoreUnauthorized = false, CancellationToken token = default)
    {
      if (relativeUrl == null)
        throw new ArgumentNullException(nameof(relativeUrl));

      if (method == null)
        throw new ArgumentNullException(nameof(method));

      if (successHandlers == null)
        throw new ArgumentNullException(nameof(successHandlers));


      // The sessions are created once per call and kept across retries, so the same session
      // objects see every attempt of this call.
      var authSession = Authentication.CreateSession(this);
      var proxySession = ProxyAuthProvider.CreateSession(this);
      // Set to false only when the handler's result is the response itself, so that response
      // outlives the finally block.
      var bDisposeResponse = true;
      while (true)
      {
        var url = new Uri(BaseUrl, relativeUrl);
        var request = (HttpWebRequest) WebRequest.Create(url);
        request.Method = method;

        // A false result from either session is treated as the user cancelling the login.
        if (!await authSession.NewRequestAsync(request, token).ConfigureAwait(false))
          throw new ZALDETORUserCanceledException(Resources.ErrorLoginCanceled);

        if (!await proxySession.NewRequestAsync(request, token).ConfigureAwait(false))
          throw new ZALDETORUserCanceledException(Resources.ErrorLoginCanceled);

        var response = await GetResponseAsync(request, prepareRequest, requestData, token).ConfigureAwait(false);
        try
        {
          // A status counts as success only if it is 2xx (200 to 226) and present in the map. For
          // example, a 202 with the default map fails the lookup and reaches the switch's default
          // case.
          if (response.StatusCode >= HttpStatusCode.OK && response.StatusCode <= (HttpStatusCode)226 /* IM Used, the last 2xx code */ &&
              successHandlers.TryGetValue(response.StatusCode, out var handler))
          {
            // Success is reported before the handler runs, so the sessions stay marked successful
            // even if the handler then throws, for example on a wrong content type.
            _authSucceeded?.Invoke(BaseUrl);
            proxySession.HandleSuccess();
            authSession.HandleSuccess();
            var rc = await handler(response).ConfigureAwait(false);
            if (rc is HttpWebResponse)
              bDisposeResponse = false;
            return rc;
          }

          switch (response.StatusCode)
          {
            // Reached only when 204 is not in successHandlers. It returns default without calling
            // the sessions' HandleSuccess.
            case HttpStatusCode.NoContent:
              _authSucceeded?.Invoke(BaseUrl);
              return default(TReceive);
            // A 404 still fires _authSucceeded. ContentLength is -1 when the length is unknown, so
            // the body is read in that case too; only an explicit zero uses the resource text.
            case HttpStatusCode.NotFound:
              _authSucceeded?.Invoke(BaseUrl);
              string data;
              if (response.ContentLength != 0)
                data = await GetDataAsStringAsync(response).ConfigureAwait(false);
              else
                data = Resources.HttpNotFound;

              throw new ZALDETORNotFoundException(data);
            case HttpStatusCode.BadRequest:
              if (response.ContentLength != 0)
                data = await GetDataAsStringAsync(response).ConfigureAwait(false);
              else
                data = Resources.HttpBadRequest;

              throw new ZALDETORBadRequestException(data);
            // Checked before the next case, so with ignoreUnauthorized a 401 returns default and
            // never reaches authSession.HandleFailureAsync.
            case HttpStatusCode.Unauthorized when ignoreUnauthorized:
              return default(TReceive);
            case HttpStatusCode.Unauthorized:
              // A true result means the session wants another attempt. The continue statement
              // starts a new pass, and the finally block still disposes this response first.
              if (await authSession.HandleFailureAsync(response, token).ConfigureAwait(false))
                continue;

              if (response.ContentLength != 0)
              {
                data = await GetDataAsStringAsync(response).ConfigureAwait(false);
                throw new UnauthorizedAccessException(data);
              }

              throw new UnauthorizedAccessException();
            case HttpStatusCode.ProxyAuthenticationRequired:
              // Same retry rule as for 401, but decided by the proxy session.
              if (await proxySession.HandleFailureAsync(response, token).ConfigureAwait(false))
                continue;

              if (response.ContentLength != 0)
              {
                data = await GetDataAsStringAsync(response).ConfigureAwait(false);
                throw new UnauthorizedAccessException(data);
              }

              throw new UnauthorizedAccessException(Resources.ProxyAuthenticationFailed);
            case HttpStatusCode.Forbidden:
              // HandleForbidden returns the exception rather than throwing it, so the throw
              // happens here inside the try and the response is still disposed.
              throw await HandleForbidden(response).ConfigureAwait(false);
            case HttpStatusCode.ServiceUnavailable:
              throw new ZALDETORException(Resources.ServiceUnavailable);
            default:
              if (response.ContentLength != 0)
                data = await GetDataAsStringAsync(response).ConfigureAwait(false);
              else
                data = Resources.HttpUnexpectedError;

              throw new ZALDETORUnexpectedErrorException(response.StatusCode, data);
          }
        }
        finally
        {
          if (bDisposeResponse)
            response?.Dispose();
        }
      }
    }

    /// <summary>
    /// Public entry point: it validates the arguments while holding the shared semaphore and
    /// connects with internalAuthCall set to false.
    /// </summary>
    async Task<WebSocket> IBasicClient.ConnectWebSocketAsync(Uri url,
      Action<ClientWebSocketOptions> configureOptions, CancellationToken connectToken)
    {
      await AuthSerializerSemaphore.WaitAsync(connectToken);
      try
      {
        if (url == null)
          throw new ArgumentNullException(nameof(url));

        if (configureOptions == null)
          throw new ArgumentNullException(nameof(configureOptions));


        return await ConnectWebSocketAsync(url, configureOptions, false, connectToken);
      }
      finally
      {
        AuthSerializerSemaphore.Release();
      }
    }

    /// <summary>
    /// Callback entry point for auth providers: it skips the semaphore and passes internalAuthCall
    /// set to true on to the sessions.
    /// </summary>
    Task<WebSocket> IBasicClientAuthCallback.ConnectWebSocketAsync(Uri url,
      Action<ClientWebSocketOptions> configureOptions, CancellationToken connectToken)
    {
      if (url == null)
        throw new ArgumentNullException(nameof(url));

      if (configureOptions == null)
        throw new ArgumentNullException(nameof(configureOptions));

      return ConnectWebSocketAsync(url, configureOptions, true, connectToken);
    }

    /// <summary>
    /// Same retry loop as the HTTP path, but for a ClientWebSocket. The HTTP status is taken from
    /// the failed handshake's inner WebException.
    /// </summary>
    private async Task<WebSocket> ConnectWebSocketAsync(Uri url,
      Action<ClientWebSocketOptions> configureOptions, bool internalAuthCall, CancellationToken connectToken)
    {
      var authSession = Authentication.CreateSession(this);
      var proxySession = ProxyAuthProvider.CreateSession(this);
      ClientWebSocket ws = null;
      while (true)
      {
        // A new ClientWebSocket is created on each pass, because a socket whose ConnectAsync has
        // failed cannot be connected again.
        ws = new ClientWebSocket();
        if (!await authSession.NewRequestAsync(ws, internalAuthCall, connectToken).ConfigureAwait(false))
          throw new ZALDETORUserCanceledException(Resources.ErrorLoginCanceled);

        if (!await proxySession.NewRequestAsync(ws, internalAuthCall, connectToken).ConfigureAwait(false))
          throw new ZALDETORUserCanceledException(Resources.ErrorLoginCanceled);

        HttpWebResponse response = null;
        try
        {
          ws.Options.SetRequestHeader(ZaldetorClientHeader, ClientIdentifier);
          // Runs after the identifier header is set, so configureOptions can replace that header
          // or add headers and other options.
          configureOptions.Invoke(ws.Options);
          await ws.ConnectAsync(url, connectToken).ConfigureAwait(false);

          _authSucceeded?.Invoke(BaseUrl);
          proxySession.HandleSuccess();
          authSession.HandleSuccess();
          return ws;
        }
        catch (WebSocketException wse)
        {
          // Only a Faulted error that carries an HttpWebResponse is handled as a possible auth
          // failure; any other WebSocketException propagates unchanged.
          if (wse.WebSocketErrorCode != WebSocketError.Faulted)
            throw;

          response = (wse.InnerException as WebException)?.Response as HttpWebResponse;
          if (response == null)
            throw;
        }
        finally
        {
          if (!internalAuthCall)
            (authSession as IDisposable)?.Dispose();
        }

        // Both sessions see every failure, whatever its status. The auth session is asked first,
        // and either one returning true starts a new attempt.
        if (await authSession.HandleFailureAsync(response, connectToken).ConfigureAwait(false))
          continue;

        if (await proxySession.HandleFailureAsync(response, connectToken).ConfigureAwait(false))
          continue;

        string data;
        // Unlike the HTTP path, 404 and 400 have no case of their own here and reach the default
        // exception.
        switch (response.StatusCode)
        {
          case HttpStatusCode.Unauthorized:
            if (response.ContentLength != 0)
            {
              data = await GetDataAsStringAsync(response).ConfigureAwait(false);
              throw new UnauthorizedAccessException(data);
            }

            throw new UnauthorizedAccessException();
          case HttpStatusCode.ProxyAuthenticationRequired:
            if (response.ContentLength != 0)
            {
              data = await GetDataAsStringAsync(response).ConfigureAwait(false);
              throw new UnauthorizedAccessException(data);
            }

            throw new UnauthorizedAccessException(Resources.ProxyAuthenticationFailed);
          case HttpStatusCode.Forbidden:
            throw await HandleForbidden(response).ConfigureAwait(false);
          case HttpStatusCode.ServiceUnavailable:
            throw new ZALDETORException(Resources.ServiceUnavailable);
          default:
            if (response.ContentLength != 0)
              data = await GetDataAsStringAsync(response).ConfigureAwait(false);
            else
              data = Resources.HttpUnexpectedError;

            throw new ZALDETORUnexpectedErrorException(response.StatusCode, data);
        }
      }
    }

    public Task DeleteAsync(string relativeUrl, bool ignoreUnauthorized,
      CancellationToken token = default(CancellationToken)) =>
      SendWebRequestAsync<object, bool>(relativeUrl, "DELETE", null, null, _ => TrueTask, ignoreUnauthorized, token);

    public Task<TReceive> PostFormReceiveJsonAsync<TReceive>(string relativeUrl, MultipartFormDataContent formContent,
      CancellationToken token = default(CancellationToken)) where TReceive : class =>
      SendWebRequestAsync<MultipartFormDataContent, TReceive>(relativeUrl, "POST", AddFormDataAsync, formContent,
        GetDataAsJsonAsync<TReceive>, false, token);

    /// <summary>
    /// Rewinds the stream because the request loop runs this again on every retry, so the stream
    /// must be seekable. Item2 is sent as the Content-Type.
    /// </summary>
    private static async Task PrepareRequestWithStreamAsync(HttpWebRequest request, Tuple<Stream, string> data)
    {
      data.Item1.Position = 0;
      request.ContentType = data.Item2;
      using (var requestStream = await request.GetRequestStreamAsync())
      {
        await data.Item1.CopyToAsync(requestStream);
      }
    }

    public Task<TReceive> PostStreamReceiveJsonAsync<TReceive>(string relativeUrl, string contentType, Stream data,
      CancellationToken token = default(CancellationToken)) where TReceive : class =>
      SendWebRequestAsync<Tuple<Stream, string>, TReceive>(relativeUrl, "POST", PrepareRequestWithStreamAsync,
        Tuple.Create(data, contentType), GetDataAsJsonAsync<TReceive>, false, token);

    /// <summary>
    /// The stream belongs to the response, which is disposed once receiveData's task completes, so
    /// receiveData must finish reading before then.
    /// </summary>
    public Task<TResponse> PostJsonReceiveStreamAsync<TSend, TResponse>(string relativeUrl, TSend requestData,
      Func<Stream, Task<TResponse>> receiveData, CancellationToken token = default(CancellationToken))
      where TSend : class =>
      PostJsonReceiveStreamAsync(relativeUrl, requestData, r => receiveData(r.GetResponseStream()), token);

    /// <summary>
    /// The response is disposed after receiveData completes, unless receiveData returns that same
    /// HttpWebResponse.
    /// </summary>
    public Task<TResponse> PostJsonReceiveStreamAsync<TSend, TResponse>(string relativeUrl, TSend requestData,
      Func<HttpWebResponse, Task<TResponse>> receiveData, CancellationToken token = default(CancellationToken))
      where TSend : class =>
      SendWebRequestAsync<TSend, TResponse>(relativeUrl, "POST", AddDataAsJsonAsync, requestData, receiveData, false,
        token);

    /// <summary>
    /// Returns the open response for 200, 201, 202 or 204; the caller must dispose it.
    /// </summary>
    public Task<HttpWebResponse> GetWebResponseAsync(string relativeUrl,
      CancellationToken token = default(CancellationToken)) =>
      SendWebRequestAsync<object, HttpWebResponse>(relativeUrl, "GET", null, null, HttpWebResponseHandlers, false,
        token);

    /// <summary>
    /// Serializes with the default Json.NET settings, indented, as UTF-8 without a BOM. FlushAsync
    /// pushes the buffered text to the request stream before the writers are disposed.
    /// </summary>
    private static async Task AddDataAsJsonAsync<T>(HttpWebRequest request, T requestData)
    {
      request.ContentType = ContentTypeJson;
      var serializer = JsonSerializer.CreateDefault();
      serializer.Formatting = Formatting.Indented;
      using (var requestStream = await request.GetRequestStreamAsync())
      using (var streamWriter = new StreamWriter(requestStream, Utf8Codec))
      using (var writer = new JsonTextWriter(streamWriter))
      {
        serializer.Serialize(writer, requestData);
        await writer.FlushAsync();
      }
    }

    private async Task AddFormDataAsync(HttpWebRequest request, MultipartFormDataContent formContent)
    {
      // The content type string carries the multipart boundary parameter, which must match the
      // boundary written in the body.
      request.ContentType = formContent.Headers.ContentType.ToString();
      using (var stream = await request.GetRequestStreamAsync())
      {
        await formContent.CopyToAsync(stream);
      }
    }

    /// <summary>
    /// Adds the client identifier header, writes the body if prepareRequest is given, and sends the
    /// request; cancelling the token aborts it. HttpWebRequest throws a WebException for HTTP error
    /// statuses, and the response attached to it is returned so the caller can switch on the status
    /// code. A trust failure becomes ZALDETORCertificateChainInvalidException, and other
    /// WebExceptions without a response propagate.
    /// </summary>
    private async Task<HttpWebResponse> GetResponseAsync<TRequestData>(HttpWebRequest request,
      Func<HttpWebRequest, TRequestData, Task> prepareRequest, TRequestData requestData,
      CancellationToken token = default)
    {
      request.Headers.Add(ZaldetorClientHeader, ClientIdentifier);
      using (token.Register(request.Abort, false))
      {
        try
        {
          if (prepareRequest != null)
          {
            await prepareRequest(request, requestData).ConfigureAwait(false);
          }

          return (HttpWebResponse) await request.GetResponseAsync().ConfigureAwait(false);
        }
        catch (WebException ex) when (ex.Status == WebExceptionStatus.TrustFailure)
        {
          throw new ZALDETORCertificateChainInvalidException(ex.Message, ex);
        }
        catch (WebException ex)
        {
          if (ex.Response is HttpWebResponse errorResponse)
            return errorResponse;
          throw;
        }
      }
    }

    private static async Task<T> GetDataAsJsonAsync<T>(HttpWebResponse response) where T : class
    {
      // A missing content type is accepted. StartsWith lets "application/json; charset=utf-8"
      // through, while "text/html" throws.
      if (response.ContentType != null && !response.ContentType.StartsWith(ContentTypeJson))
        throw new WrongContentTypeException(ContentTypeJson, response.ContentType);

      var json = await GetDataAsStringAsync(response);
      return JsonConvert.DeserializeObject<T>(json);
    }

    private static async Task<string> GetDataAsStringAsync(HttpWebResponse response)
    {
      // StreamReader picks the encoding from a byte order mark and otherwise reads UTF-8, ignoring
      // any charset in the header.
      using (var reader = new StreamReader(response.GetResponseStream()))
        return await reader.ReadToEndAsync().ConfigureAwait(false);
    }


    /// <summary>
    /// Reads the body and tries to parse it as a LimitReachedMessage with
    /// MissingMemberHandling.Error. Invalid JSON, or a body with any property that type lacks,
    /// falls back to ZaldetorForbiddenException.
    /// </summary>
    private async Task<Exception> HandleForbidden(WebResponse response)
    {
      var json = await GetDataAsStringAsync((HttpWebResponse) response).ConfigureAwait(false);
      try
      {
        var settings = new JsonSerializerSettings
        {
          MissingMemberHandling = MissingMemberHandling.Error
        };
        return new LimitReachedException(JsonConvert.DeserializeObject<LimitReachedMessage>(json, settings));
      }
      catch
      {
        //Fall back to unspecific exception
        return new ZaldetorForbiddenException(Resources.ForbiddenResponse);
      }
    }

    private static string GetClientIdentifier()
    {
      var version = "unknown";
      try
      {
        var typeAssemblyFullName = typeof(BasisClient).Assembly.FullName;
        if (!string.IsNullOrWhiteSpace(typeAssemblyFullName))
          version = new AssemblyName(typeAssemblyFullName).Version?.ToString() ?? version;

        return "ZaldetorConnector(" + version + ", " + APEnvironment.ProfileName + ")";
      }
      catch (Exception ex)
      {
        return "ZaldetorConnector(" + version + ", " + ex.Message + ")";
      }
    }
  }
}

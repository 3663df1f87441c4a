/*
 * Client for the test server, with one instance per base URI kept in a static cache. Calls go two
 * ways: plain GET requests through HttpWebRequest that check the status code, and JSON or stream
 * calls through a client from the connection service that block on each async result. The
 * constructor runs Login before the instance is cached, so a throwing login leaves no entry and
 * the next Instance call tries again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using _3S.ElreVia.TestManager.Execution;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers
{
    public class User
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class ServerHelper
    {
        /// <summary>
        /// Deserialised from the repository status endpoint, where a non-empty SessionId marks a
        /// prepared commit.
        /// </summary>
        public class RepositoryStatus
        {
            public string RepoName { get; set; }
            public string Head { get; set; }
            public string SessionId { get; set; }

            /// <summary>
            /// Kept out of JSON because it is computed from SessionId.
            /// </summary>
            [JsonIgnore]
            public bool HasPreparedCommit => !String.IsNullOrEmpty(SessionId);
        }

        static Dictionary<string, ServerHelper> instances = new Dictionary<string, ServerHelper>();

        private readonly Uri _baseServerUri;

        public static ServerHelper Instance(Uri baseServerUri)
        {
            // Keyed by AbsoluteUri, so separate Uri objects with the same text share one helper.
            if (!instances.TryGetValue(baseServerUri.AbsoluteUri, out var serverHelper))
            {
                serverHelper = new ServerHelper(baseServerUri);
                instances.Add(baseServerUri.AbsoluteUri, serverHelper);
            }

            return serverHelper;
        }

        /// <param name="baseServerUri">Example: "http://localhost:5000/"</param>
        private ServerHelper(Uri baseServerUri)
        {
            _baseServerUri = baseServerUri;
            if (!Login())
                throw new TestPreconditionsException("Registration and Login of testuser failed");
        }

        private bool Login()
        {
            throw new NotImplementedException("TODO: Fix this!");
        }

        private HttpWebResponse ExecuteGetRequest(string relativeUrl)
        {
            // Relative paths resolve by standard Uri rules: if the base has no trailing slash, its
            // last path segment is replaced.
            var req = WebRequest.CreateHttp(new Uri(_baseServerUri, relativeUrl));
            req.Method = "GET";
            // GetResponse throws WebException for error statuses instead of returning them, and
            // GetContentOfRepoObject catches that exception to read the status.
            return (HttpWebResponse) req.GetResponse();
        }

        public bool ResetDatabase()
        {
            return ExecuteGetRequest($"api/database/reset").StatusCode == HttpStatusCode.OK;
        }

        public bool Prepare(string testEnvironment)
        {
            return ExecuteGetRequest($"api/test/create-test-environment/{testEnvironment}").StatusCode ==
                   HttpStatusCode.OK;
        }

        public T PrepareWithResponse<T>(string testEnvironment) where T : class
        {
            var client = APEnvironment.ZaldetorConnectionService.GetClient(_baseServerUri);
            // Blocks on Result, so a failed request surfaces as an AggregateException.
            return client.GetJsonAsync<T>($"api/test/create-test-environment/{testEnvironment}").Result;
        }

        public T GetJsonResponse<T>(string relUrl, params object[] parameters) where T : class
        {
            // Fills numbered placeholders, so api/item/{0} with 42 gives api/item/42, and a null
            // parameter array is treated as empty.
            var requestUrl = string.Format(relUrl, parameters ?? Array.Empty<object>());
            var client = APEnvironment.ZaldetorConnectionService.GetClient(_baseServerUri);
            return client.GetJsonAsync<T>(requestUrl).Result;
        }

        public T PostStreamWithJsonResponse<T>(string relativeUrl, string contentType, Stream requestData) where T : class
        {
            var client = APEnvironment.ZaldetorConnectionService.GetClient(_baseServerUri);
            return client.PostStreamReceiveJsonAsync<T>(relativeUrl, contentType, requestData).Result;
        }
        
        public TResponse PostJsonWithStreamResponse<TRequest, TResponse>(string relativeUrl, 
            TRequest requestData, Func<Stream, Task<TResponse>> receiveData ) 
            where TRequest : class
        {
            var client = APEnvironment.ZaldetorConnectionService.GetClient(_baseServerUri);
            return client.PostJsonReceiveStreamAsync(relativeUrl, requestData, receiveData).Result;
        }

        public bool DeleteRepositories()
        {
            return ExecuteGetRequest("api/repository/delete-all").StatusCode == HttpStatusCode.OK;
        }

        public RepositoryStatus GetRepositoryStatus(long projectId)
        {
            var client = APEnvironment.ZaldetorConnectionService.GetClient(_baseServerUri);
            var requestUrl = $"api/repository/status/{projectId}";
            return client.GetJsonAsync<RepositoryStatus>(requestUrl).Result;
        }

        public Stream GetContentOfRepoObject(long projectId, string commitId, string objectName, out string stError)
        {
            stError = null;

            HttpWebResponse r;
            try
            {
                r = ExecuteGetRequest($"api/repository/get-object/{projectId}/{commitId}/{objectName}");
            }
            catch (WebException e)
            {
                // An error response still carries a status and a body, but when there is no
                // response at all the original exception is rethrown.
                r = e.Response as HttpWebResponse;
                if (e.Response == null)
                    throw;
            }

            if (r.StatusCode == HttpStatusCode.OK)
            {
                // The caller receives the open response stream and must dispose it.
                return r.GetResponseStream();
            }

            if (r.StatusCode == HttpStatusCode.BadRequest)
            {
                // A bad request body becomes the error text, other statuses get a generic message,
                // and both cases return null.
                using (var reader = new StreamReader(r.GetResponseStream()))
                {
                    stError = reader.ReadToEnd();
                }
            }
            else
                stError = "Unhandled status code";

            return null;
        }
    }
}

/*
 * Lets scripts query, store and delete credentials held by the injected ICredentialsManager, one
 * entry per server URL. Every URL is normalized before lookup or storage, so the string and Uri
 * overloads address the same entry, and listings are returned as Python dictionaries.
 */
using System;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.ScriptEngine;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
    /// <summary>
    /// Functionality exposed to scripts.
    /// </summary>
    public sealed class ZaldetorCredentialsManager : AbstractScriptManagerBase
    {
        readonly IOptionsHelper.ICredentialsManager _impl;

        internal ZaldetorCredentialsManager(IScriptExecutor executor, IMessageLoopAwaiter awaiter, IOptionsHelper.ICredentialsManager impl)
            : base(executor, awaiter)
        {
            // No null check here; AutomationServer passes either the server or the proxy
            // credentials store.
            _impl = impl;
        }

        public bool exist_for(string server_url)
        {
            return exist_for(ToUrl(server_url));
        }

        /// <summary>
        /// True when the store returns any credentials object for the normalized URL.
        /// </summary>
        public bool exist_for(Uri server_url)
        {
            server_url = NormalizeUrl(server_url);
            return _impl.GetCredentialsFor(server_url) != null;
        }

        public void store(string server_url, string username, string password, bool overwrite = true)
        {
            store(ToUrl(server_url), username, password, overwrite);
        }

        public void store(Uri server_url, string username, string password, bool overwrite = true)
        {
            // Only the username is required; the password is stored as given, including null or
            // empty.
            if (string.IsNullOrWhiteSpace(username))
                throw new ArgumentException($"'{nameof(username)}' cannot be null or whitespace.", nameof(username));

            server_url = NormalizeUrl(server_url);
            // With overwrite false, existing credentials for the URL throw
            // InvalidOperationException instead of being replaced.
            if (!overwrite && _impl.GetCredentialsFor(server_url) != null)
                throw new InvalidOperationException($"Credentials for {username} at {server_url} already exist.");
            // The normalized URL's AbsoluteUri string is what gets stored as the server key.
            var c = new IOptionsHelper.DecryptedStoredCredentials()
            {
                ServerUrl = server_url.AbsoluteUri,
                Username = username,
                Password = password
            };
            _impl.SaveCredentials(c);
        }

        public void delete(string server_url)
        {
            delete(ToUrl(server_url));
        }

        public void delete(Uri server_url)
        {
            server_url = NormalizeUrl(server_url);
            _impl.DeleteCredentials(server_url);
        }

        public void delete_all()
        {
            _impl.DeleteAllCredentials();
        }

        /// <summary>
        /// Keys are AbsoluteUri strings; if two stored Uris share one, the later pair overwrites
        /// the earlier.
        /// </summary>
        public IDictionary<object, object> get_urls_and_users()
        {
            var raw = _impl.GetServerAndUsers();
            var result = Executor.Engine.CreatePythonDictionary();
            foreach (var pair in raw)
                result[pair.Key.AbsoluteUri] = pair.Value;
            return result;
        }
    }
}

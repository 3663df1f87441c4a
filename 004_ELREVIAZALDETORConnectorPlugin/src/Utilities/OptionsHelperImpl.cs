/*
 * Stores the connector's per-user settings under one subkey of the user option storage: dialog
 * state bytes, a most-recent-first list of server URLs, and a boolean flag. Server and proxy
 * logins each go through their own CredentialsManager, which pairs a legacy option value name with
 * a target prefix in the Windows credential store. Credentials are written only to the native
 * store. Reads fall back to older DPAPI-encrypted entries kept in option storage, and deletes
 * clear both places. GetRecentServerUrls merges the current server, the stored list and the
 * servers that have saved credentials into one list without duplicates.
 */
using _3S.ElreVia.Controls.Common;
using _3S.ElreVia.Core.Options;
using AdysTech.CredentialManager;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using _3S.ElreVia.Core.Components;
using static ELREVIA.ZALDETOR.Connector.Plugin.WorkaroundHelpers;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    [TypeGuid("{F80C1F50-A7C8-482E-A824-17AC4FD4E19F}")]
    public class OptionsHelperImpl : IOptionsHelper
    {
        // ReSharper disable once InconsistentNaming
        private const string ZaldetorOptionsSubKey = "{55222737-829D-421E-ABB3-CA410279FDEF}";
        /// <summary>
        /// Value name of the string[] that AddRecentServerUrl keeps most-recent-first.
        /// </summary>
        private const string OptValRecentServerUrls = "RecentServerUrls";
        private const string OptValAssignServerBootAppsOnDownload = "AssignServerBootAppsOnDownload";
        private const string OptValDialogState = "ZaldetorDialogState";
        private const string OptValStoredCredentials = "StoredCredentials";
        /// <summary>
        /// A native credential target is this prefix followed by the parsed base URL, and the
        /// prefix plus "*" is the pattern used to enumerate them.
        /// </summary>
        private const string CredStoreServerPrefix = "ELREVIA.ZALDETOR.CREDS://";
        private const string OptValStoredProxyCredentials = "StoredProxyCredentials";     // Option value name for proxy credentials
        private const string ProxyStoreServerPrefix = "ELREVIA.ZALDETOR.PROXY://";             // Server prefix for proxy credentials
        /// <summary>
        /// Upper bound on the stored recent list, counting the URL being added: with 50 old
        /// entries, AddRecentServerUrl keeps the new one plus the first 41 distinct old ones.
        /// </summary>
        private const int MaxStoredServers = 42;

        public OptionsHelperImpl()
        {
            // Server and proxy managers get different value names and prefixes, so deleting or
            // enumerating one kind never touches entries of the other.
            ServerCredentials = new CredentialsManager(OptValStoredCredentials, CredStoreServerPrefix);
            ProxyCredentials = new CredentialsManager(OptValStoredProxyCredentials, ProxyStoreServerPrefix);
        }

        /// <summary>
        /// Takes the managers from the caller instead of building ones backed by the native store.
        /// </summary>
        internal OptionsHelperImpl(IOptionsHelper.ICredentialsManager serverCreds, IOptionsHelper.ICredentialsManager proxyCreds)
        {
            ServerCredentials = serverCreds;
            ProxyCredentials = proxyCreds;
        }

        public IOptionsHelper.ICredentialsManager ServerCredentials { get; }

        public IOptionsHelper.ICredentialsManager ProxyCredentials { get; }

        /// <summary>
        /// Every access fetches the user-options root and calls CreateSubKey again; nothing is kept
        /// in a field, so methods hold the result in a local while they work with it.
        /// </summary>
        private static IOptionKey UserOptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserOptions).CreateSubKey(ZaldetorOptionsSubKey);

        [ExcludeFromCodeCoverage]
        public void LoadDialogStates()
        {
            var options = UserOptionKey;
            // Dialog states are only loaded when a byte[] value exists; with no value or another
            // type, nothing is passed to DialogHelper.
            if (options.HasValue(OptValDialogState, typeof(byte[])))
            {
                var data = new MemoryStream((byte[])options[OptValDialogState]);
                data.Seek(0, SeekOrigin.Begin);
                DialogHelper.LoadStatesFromStream(data);
            }
        }

        [ExcludeFromCodeCoverage]
        public void SaveDialogStates()
        {
            var data = new MemoryStream();
            DialogHelper.SaveStatesToStream(data);
            // ToArray copies the whole buffer whatever the stream position is, so the stream needs
            // no rewind after SaveStatesToStream.
            UserOptionKey[OptValDialogState] = data.ToArray();
        }

        /// <summary>
        /// Builds the list in this order: the current gateway server, then the stored recent list,
        /// then servers with saved native credentials, newest written first. The shared unique set
        /// compares the parsed forms, so a URL already seen in an earlier source is not added
        /// again.
        /// </summary>
        public IReadOnlyList<string> GetRecentServerUrls()
        {
            var result = new List<string>();
            var unique = new HashSet<string>();

            var currentServerUrl = APEnvironment.EdgeGatewayService.CurrentServerUrl();
            // A blank or unparsable current server URL is skipped, not reported.
            if (!string.IsNullOrWhiteSpace(currentServerUrl)
                && currentServerUrl.TryParseZaldetorUrl(out var cctx)
                && unique.Add(cctx))
            {
                result.Add(cctx);
            }

            if (TryGetRecentServerUrls(out var existingEntries))
            {
                foreach (var url in existingEntries)
                {
                    // Stored entries that fail to parse are dropped from the result but stay in
                    // option storage.
                    if (url.TryParseZaldetorUrl(out cctx) && unique.Add(cctx))
                    {
                        result.Add(cctx);
                    }
                }
            }

            // Where runs lazily inside AddRange, and unique.Add there filters out URLs already
            // taken from the two earlier sources.
            result.AddRange(ServerCredentials.GetKnownServerUrls().Where(url => unique.Add(url)));

            return result.ToArray();
        }

        /// <summary>
        /// Returns false with an empty array when the value is missing or is not a string[], so
        /// callers can iterate the out value either way.
        /// </summary>
        private bool TryGetRecentServerUrls(out string[] existingEntries)
        {
            IOptionKey options = UserOptionKey;
            if (options.HasValue(OptValRecentServerUrls, typeof(string[])) && options[OptValRecentServerUrls] is string[] stringArray)
            {
                existingEntries = stringArray;
                return true;
            }
            existingEntries = Array.Empty<string>();
            return false;
        }

        /// <summary>
        /// Moves the normalized URL to the front of the stored list. Old entries are compared as
        /// exact strings, blanks are dropped, and the list is cut at MaxStoredServers. For example,
        /// [A, B, C] plus B gives [B, A, C].
        /// </summary>
        public void AddRecentServerUrl(Uri url)
        {
            var cctx = url.ToZaldetorBaseUrl();
            var userOptions = UserOptionKey;

            if (TryGetRecentServerUrls(out var existingEntries))
            {
                // Skips the write when the URL is already first, since the list would not change.
                if (existingEntries.Length > 0 && existingEntries[0] == cctx)
                {
                    // this is already the most recently used URL
                    return;
                }

                // The HashSet starts with the new URL, so its older copy further down is skipped,
                // and the loop stops once the count reaches the cap.
                var newEntries = new List<string>(MaxStoredServers) { cctx };
                var unique = new HashSet<string> { cctx };

                foreach (var entry in existingEntries)
                {
                    if (!string.IsNullOrWhiteSpace(entry) && unique.Add(entry)) { newEntries.Add(entry); }
                    if (newEntries.Count >= MaxStoredServers) { break; }
                }

                userOptions[OptValRecentServerUrls] = newEntries.ToArray();
            }
            else
            {
                // With no usable stored value, the list restarts with just this URL, replacing a
                // value of another type.
                userOptions[OptValRecentServerUrls] = new[] { cctx };
            }
        }

        /// <summary>
        /// Reads as true when the value is unset or is not a bool.
        /// </summary>
        public bool AssignServerBootAppsOnDownload
        {
            get
            {
                var options = UserOptionKey;
                if (options.HasValue(OptValAssignServerBootAppsOnDownload, typeof(bool))
                    && options[OptValAssignServerBootAppsOnDownload] is bool v)
                {
                    return v;
                }

                return true;
            }

            set => UserOptionKey[OptValAssignServerBootAppsOnDownload] = value;
        }

        /// <inheritdoc />
        public void DeleteAllCredentials()
        {
            // Server credentials are cleared first. If that call throws, the proxy credentials are
            // left in place.
            ServerCredentials.DeleteAllCredentials();
            ProxyCredentials.DeleteAllCredentials();
        }

        /// <summary>
        /// Extra entropy for ProtectedData.Unprotect on legacy option entries. Decryption succeeds
        /// only with the same bytes used when protecting; otherwise it throws
        /// CryptographicException, which the callers catch per entry.
        /// </summary>
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("ENTROPY_PLACEHOLDER");

        /// <summary>
        /// Thin adapter over AdysTech's CredentialManager. Save, get and remove use the Generic
        /// credential type, while enumeration passes only the pattern.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private sealed class NativeCredWrapper : INativeCredentialsWrapper
        {
            void INativeCredentialsWrapper.SaveCredentials(string target, NetworkCredential credential)
                => CredentialManager.SaveCredentials(target, credential, CredentialType.Generic);

            ICredential INativeCredentialsWrapper.GetICredential(string target)
                => CredentialManager.GetICredential(target, CredentialType.Generic);

            IList<ICredential> INativeCredentialsWrapper.EnumerateICredentials(string targetPattern)
                => CredentialManager.EnumerateICredentials(targetPattern);

            void INativeCredentialsWrapper.RemoveCredentials(string targetName)
                => CredentialManager.RemoveCredentials(targetName, CredentialType.Generic);
        }

        /// <summary>
        /// Handles one kind of credential. Reads try the native store and then the legacy encrypted
        /// option value, writes go only to the native store, and deletes clear both.
        /// </summary>
        internal sealed class CredentialsManager : IOptionsHelper.ICredentialsManager
        {
            private readonly string _optionKey;
            private readonly string _targetPrefix;
            private readonly string _targetPattern;
            private readonly INativeCredentialsWrapper _credentialManager;

            public CredentialsManager(string optionKey, string targetPrefix)
                : this(optionKey, targetPrefix, new NativeCredWrapper())
            { }

            internal CredentialsManager(string optionKey, string targetPrefix, INativeCredentialsWrapper nativeManager)
            {
                _optionKey = optionKey;
                _targetPrefix = targetPrefix;
                _targetPattern = targetPrefix + "*";
                _credentialManager = nativeManager;
            }

            /// <summary>
            /// A native hit returns the normalized URL, the user name and the credential blob as
            /// password. Otherwise the first legacy entry that matches returns with its stored
            /// ServerUrl and decrypted fields. Null means neither store has a match.
            /// </summary>
            public IOptionsHelper.DecryptedStoredCredentials GetCredentialsFor(Uri serverUrl)
            {
                var cleanUrl = serverUrl.ToZaldetorBaseUrl();

                // first try to load from windows native credential manager
                var searchTarget = _targetPrefix + cleanUrl;
                var cred = _credentialManager.GetICredential(searchTarget);
                if (cred != null)
                {
                    return new IOptionsHelper.DecryptedStoredCredentials { ServerUrl = cleanUrl, Username = cred.UserName, Password = cred.CredentialBlob };
                }

                // if not found in windows credentials, check the old option storage
                if (!TryGetOptionCredentials(out var storedCredentials))
                {
                    // no credentials saved
                    return null;
                }

                foreach (var encrypted in storedCredentials)
                {
                    try
                    {
                        // Entries that fail to decrypt are skipped and the loop goes on, so a
                        // later matching entry can still be returned.
                        if (encrypted.ServerUrl.UrlMatchesExceptTrailingSlash(cleanUrl))
                        {
                            return Unprotect(encrypted);
                        }
                    }
                    catch (CryptographicException)
                    {
                        // ignore damaged entry
                    }
                }

                return null;
            }

            /// <summary>
            /// Throws ArgumentException for an unparsable URL. Legacy option entries are left as
            /// they are, and GetCredentialsFor then finds the native entry first.
            /// </summary>
            public void SaveCredentials(IOptionsHelper.DecryptedStoredCredentials cred)
            {
                if (!cred.ServerUrl.TryParseZaldetorUrl(out var cleanUrl))
                {
                    throw new ArgumentException(string.Format(Resources.CredentialsManager_InvalidUrl_0, cred.ServerUrl), nameof(cred));
                }

                // persist in windows credentials manager
                _credentialManager.SaveCredentials(_targetPrefix + cleanUrl, new NetworkCredential(cred.Username, cred.Password));
            }

            /// <summary>
            /// Removes the native entry and then any legacy entries that match the URL.
            /// </summary>
            public void DeleteCredentials(Uri serverUrl)
            {
                var cleanUrl = serverUrl.ToZaldetorBaseUrl();

                try
                {
                    // remove from windows credential manager
                    _credentialManager.RemoveCredentials(_targetPrefix + cleanUrl);
                }
                catch (CredentialAPIException e) when (e.ErrorCode == 1168)
                {
                    // cred was not there -> ignore
                }

                // remove from option DB as well
                if (!TryGetOptionCredentials(out var all)) { return; }
                // Returns when no legacy entry matches, so option storage is not rewritten with
                // the same content.
                if (all.All(cred => !cred.ServerUrl.UrlMatchesExceptTrailingSlash(cleanUrl))) { return; }

                var newVal = all.Where(cred => !cred.ServerUrl.UrlMatchesExceptTrailingSlash(cleanUrl)).ToArray();
                // When no entries are left, the value is deleted instead of storing an empty
                // array.
                if (newVal.Length == 0)
                {
                    // nothing left
                    UserOptionKey.DeleteValue(_optionKey);
                    return;
                }

                UserOptionKey[_optionKey] = newVal;
            }

            /// <summary>
            /// Removes every native target that matches this manager's pattern, then drops the
            /// legacy option value if it holds the expected array type.
            /// </summary>
            public void DeleteAllCredentials()
            {
                var creds = _credentialManager.EnumerateICredentials(_targetPattern);
                // Null from the enumeration is treated as nothing to remove.
                if (creds != null)
                {
                    foreach (ICredential c in creds)
                    {
                        _credentialManager.RemoveCredentials(c.TargetName);
                    }
                }

                var existingOption = UserOptionKey;
                if (existingOption.HasValue(_optionKey, typeof(EncryptedStoredCredentials[])))
                {
                    existingOption.DeleteValue(_optionKey);
                }
            }

            /// <summary>
            /// Option storage is read first and native storage second. Because both use the
            /// indexer, a native user name overwrites a legacy one for the same Uri key.
            /// </summary>
            public IDictionary<Uri, string> GetServerAndUsers()
            {
                var result = new Dictionary<Uri, string>();
                GetServersAndUsersFromOptionStorage(result);
                GetServersAndUsersFromCredentialStorage(result);
                return result;
            }

            private void GetServersAndUsersFromOptionStorage(Dictionary<Uri, string> result)
            {
                // Only user names are decrypted here. Entries whose URL is not absolute, or whose
                // decryption throws CryptographicException, are skipped.
                if (!TryGetOptionCredentials(out var storedCredentials)) { return; }

                foreach (var cred in storedCredentials)
                {
                    try
                    {
                        if (!Uri.TryCreate(cred.ServerUrl, UriKind.Absolute, out var serverUrl))
                        {
                            continue;
                        }

                        result[serverUrl] = Unprotect(cred.Username);
                    }
                    catch (CryptographicException)
                    {
                        // ignore damaged entry
                    }
                }
            }

            /// <summary>
            /// Returns false with an empty array when the value is missing or has another type.
            /// </summary>
            private bool TryGetOptionCredentials(out EncryptedStoredCredentials[] storedCredentials)
            {
                var options = UserOptionKey;
                if (options.HasValue(_optionKey, typeof(EncryptedStoredCredentials[]))
                    && options[_optionKey] is EncryptedStoredCredentials[] existingCredentials)
                {
                    storedCredentials = existingCredentials;
                    return true;
                }
                else
                {
                    storedCredentials = Array.Empty<EncryptedStoredCredentials>();
                    return false;
                }
            }

            private void GetServersAndUsersFromCredentialStorage(Dictionary<Uri, string> result)
            {
                // Null from the enumeration means nothing was found, and the dictionary is left
                // unchanged.
                var existingCreds = _credentialManager.EnumerateICredentials(_targetPattern);
                if (existingCreds is null)
                {
                    // no matching creds found
                    return;
                }

                foreach (ICredential cred in existingCreds)
                {
                    // Targets without the prefix or with an unparsable URL give null and are
                    // skipped.
                    var url = ParseCredentialUrl(cred);
                    if (url != null && Uri.TryCreate(url, UriKind.Absolute, out var serverUrl))
                    {
                        result[serverUrl] = cred.UserName;
                    }
                }
            }

            /// <summary>
            /// Credentials with a null entry, a blank target or a blank user name are dropped. The
            /// rest are sorted newest LastWritten first and mapped to parsed URLs. Targets that do
            /// not parse are removed, and the filtering runs when the caller iterates.
            /// </summary>
            public IEnumerable<string> GetKnownServerUrls()
            {
                var cs = _credentialManager.EnumerateICredentials(_targetPattern);
                if (cs is null || cs.Count == 0)
                {
                    return Array.Empty<string>();
                }

                return cs
                    .Where(c => c != null && !string.IsNullOrWhiteSpace(c.TargetName) && !string.IsNullOrWhiteSpace(c.UserName))
                    .OrderByDescending(c => c.LastWritten)
                    .Select(ParseCredentialUrl)
                    .Where(s => s != null)!;
            }

            /// <summary>
            /// Strips this manager's prefix from the target name and parses the rest. Null means a
            /// blank target, another prefix, or an unparsable remainder.
            /// </summary>
            internal string? ParseCredentialUrl(ICredential cred)
            {
                var name = cred.TargetName;
                if (string.IsNullOrWhiteSpace(name) || !name.StartsWith(_targetPrefix))
                {
                    return null;
                }

                var serverUrl = name.Substring(_targetPrefix.Length);
                if (serverUrl.TryParseZaldetorUrl(out var cleanUrl))
                {
                    return cleanUrl;
                }

                return null;
            }

            private static string Unprotect(byte[] data)
            {
                // CurrentUser scope means only the Windows user who protected the data can decrypt
                // it. The plaintext is read as UTF-16 text.
                var unprotected = ProtectedData.Unprotect(data, Entropy, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(unprotected);
            }

            /// <summary>
            /// ServerUrl is copied as stored. A CryptographicException from either field is passed
            /// on to the caller.
            /// </summary>
            internal static IOptionsHelper.DecryptedStoredCredentials Unprotect(EncryptedStoredCredentials encryptedCredentials)
            {
                return new IOptionsHelper.DecryptedStoredCredentials
                {
                    ServerUrl = encryptedCredentials.ServerUrl,
                    Username = Unprotect(encryptedCredentials.Username),
                    Password = Unprotect(encryptedCredentials.Password),
                };
            }
        }

        /// <summary>
        /// Boundary between the credential managers and the native store; CredentialsManager
        /// reaches the store only through these four calls.
        /// </summary>
        internal interface INativeCredentialsWrapper
        {
            void SaveCredentials(string target, NetworkCredential credential);
            ICredential GetICredential(string target);
            IList<ICredential> EnumerateICredentials(string targetPattern);
            void RemoveCredentials(string targetName);
        }
    }
}

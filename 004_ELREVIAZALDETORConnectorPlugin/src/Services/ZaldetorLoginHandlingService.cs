using System;
using System.Threading;
using _3S.ElreVia.Core.Components;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Values collected by the login dialog; a null instance from the dialog means the user
    /// cancelled the login.
    /// </summary>
    public class LoginData
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool SaveAuthentication { get; set; }
    }

    /// <summary>
    /// Base class for all LoginRequired events
    /// </summary>
    /// <typeparam name="TSubclass">The subclass itself. This is used to allow specialization</typeparam>
    public abstract class ZaldetorLoginRequiredEventArgs<TSubclass> : EventArgs
        where TSubclass : ZaldetorLoginRequiredEventArgs<TSubclass>
    {
        /// <summary>
        /// The constructor used to provide all specializations
        /// </summary>
        /// <param name="token">The <see cref="CancellationToken"/> provided for this request</param>
        protected ZaldetorLoginRequiredEventArgs(CancellationToken token)
        {
            // The token is fixed at construction, so handlers can observe cancellation of the
            // request that raised this event.
            CancellationToken = token;
        }

        /// <summary>
        /// The <see cref="CancellationToken"/> provided for this request
        /// </summary>
        public CancellationToken CancellationToken { get; }

        /// <summary>
        /// A flag that stores weather or not this Event has been handled properly
        /// </summary>
        public bool Handled { get; private set; } = false;

        /// <summary>
        /// The value provided as the user's username
        /// </summary>
        public string UserName { get; private set; } = null;

        /// <summary>
        /// The value provided as the user's password
        /// </summary>
        public string Password { get; private set; } = null;

        /// <summary>
        /// Can be set to indicate the user canceled the login request
        /// </summary>
        public bool IsCancelled { get; private set; } = false;

        /// <summary>
        /// Hook called by provider of <see cref="UserName"/> and <see cref="Password"/>, called when the connection with these credentials succeeds
        /// </summary>
        public Action<TSubclass> SuccessCallback { get; private set; } = null;

        /// <summary>
        /// Hook called by provider of <see cref="UserName"/> and <see cref="Password"/>, called when the connection with these credentials fails
        /// </summary>
        public Action<TSubclass> FailureCallback { get; private set; } = null;

        /// <summary>
        /// is used to provide the username and password to log into the server which is the origin of this event
        /// </summary>
        /// <param name="userName">The name of the user to be logged in</param>
        /// <param name="password">The user's password</param>
        /// <param name="successCallback">If an action is provided here, it is called when the connection with the provided credentials succeeds</param>
        /// <param name="failureCallback">If an action is provided here, it is called when the connection with the provided credentials fails</param>
        public void ProvideCredentials(string userName, string password, Action<TSubclass> successCallback, Action<TSubclass> failureCallback)
        {
            // Null credentials are rejected before any state changes, so a failed call leaves the
            // event unhandled.
            UserName = userName ?? throw new ArgumentNullException(nameof(userName));
            Password = password ?? throw new ArgumentNullException(nameof(password));
            // Either callback may be null; the provider then gets no notice for that outcome.
            SuccessCallback = successCallback;
            FailureCallback = failureCallback;
            // Handled is set last, after both credentials and callbacks are stored.
            Handled = true;
        }

        /// <summary>
        /// Cancels the login attempt
        /// </summary>
        public void Cancel()
        {
            // A cancelled event also counts as handled, so callers must check IsCancelled to tell
            // cancel from credentials.
            Handled = true;
            IsCancelled = true;
        }
    }

    /// <summary>
    /// Class used for LoginRequired events, contains the <see cref="ServerUrl"/> of the server the login is required for
    /// </summary>
    public class ZaldetorServerLoginRequiredEventArgs : ZaldetorLoginRequiredEventArgs<ZaldetorServerLoginRequiredEventArgs>
    {
        /// <summary>
        /// The url of the server for which the login was requested
        /// </summary>
        public Uri ServerUrl { get; }

        /// <summary>
        /// The server URL is stored as given; no normalization happens here.
        /// </summary>
        public ZaldetorServerLoginRequiredEventArgs(Uri serverUrl, CancellationToken token) : base(token)
        {
            ServerUrl = serverUrl;
        }
    }

    /// <summary>
    /// Class used for LoginRequired events, contains the <see cref="ProxyUrl"/> of the server the login is required for
    /// </summary>
    public class ZaldetorProxyLoginRequiredEventArgs : ZaldetorLoginRequiredEventArgs<ZaldetorProxyLoginRequiredEventArgs>
    {
        /// <summary>
        /// The url of the server for which the login was requested
        /// </summary>
        public Uri ProxyUrl { get; }

        /// <summary>
        /// Same shape as the server variant but for a proxy; the URL is stored as given.
        /// </summary>
        public ZaldetorProxyLoginRequiredEventArgs(Uri proxyUrl, CancellationToken token) : base(token)
        {
            ProxyUrl = proxyUrl;
        }
    }

    /// <summary>
    /// Basic information that is stored on project archive for use in Project Synchronization
    /// </summary>
    public class CommonProjectInfo
    {
        /// <summary>
        /// handle of the project
        /// </summary>
        public int ProjectHandle { get; }

        /// <summary>
        /// Uri of the server" where this archive should be checked in
        /// </summary>
        public Uri ServerUrl { get; }

        /// <summary>
        /// CommitMessage that should be used if this Archive is checked in
        /// </summary>
        public string CommitMessage { get; }

        /// <summary>
        /// Selection of ProjectArchiveItems that should be included in the ProjectArchive
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<Utilities.JsonItemImpl> ProjectArchiveItems { get; }

        /// <summary>
        /// Indicates whether or not there was a working copy used to generate this archive
        /// </summary>
        public bool HasGitWorkingTree { get; }

        /// <summary>
        /// Indicates whether or not there are uncommitted changes
        /// </summary>
        public bool HasUncommittedChanges { get; }

        /// <inheritdoc />
        [Newtonsoft.Json.JsonConstructor]
        public CommonProjectInfo(
            int projectHandle,
            Uri serverUrl,
            string commitMessage,
            System.Collections.Generic.IReadOnlyCollection<Utilities.JsonItemImpl> projectArchiveItems,
            bool hasGitWorkingTree = false,
            bool hasUncommittedChanges = false)
        {
            // Plain assignment with no null checks, so a deserialized instance may carry a null
            // URL, message or item list.
            ProjectHandle = projectHandle;
            ServerUrl = serverUrl;
            CommitMessage = commitMessage;
            ProjectArchiveItems = projectArchiveItems;
            HasGitWorkingTree = hasGitWorkingTree;
            HasUncommittedChanges = hasUncommittedChanges;
        }

        /// <summary>
        /// Copies the commit dialog's choices; dialogResult must not be null.
        /// </summary>
        public CommonProjectInfo(ICASCommitDialogResult dialogResult, int nProjectHandle) : this(
            nProjectHandle,
            dialogResult.ServerUrl,
            dialogResult.CommitMessage,
            dialogResult.ProjectArchiveItems,
            dialogResult.HasGitWorkingTree,
            dialogResult.HasUncommittedChanges)
        {
        }

        /// <summary>
        /// Serializes the public properties; FromJson maps them back through the JsonConstructor by
        /// parameter name, so renaming a constructor parameter breaks round-tripping.
        /// </summary>
        public string ToJson() => Newtonsoft.Json.JsonConvert.SerializeObject(this);
        public static CommonProjectInfo FromJson(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<CommonProjectInfo>(json);
    }

    /// <summary>
    /// Mutable settings describing what to pull out of a project archive; every property may be
    /// null.
    /// </summary>
    public class ZaldetorProjectArchiveExtractInfo
    {
        /// <summary>
        /// The names and paths of the user selected project archive items.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<Utilities.JsonItemImpl> ProjectArchiveItems { get; set; }
        /// <summary>
        /// Other files that should be extracted from the archive, like <see cref="CommonProjectInfo"/>.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, string> AdditionalFiles { get; set; }

        public string DeviceRepositoryPath { get; set; }

        public string LibraryRepositoryPath { get; set; }
    }
}

/*
 * Exposes server-connection operations to scripts: connecting or replacing an edge gateway,
 * checking out a project commit, synchronizing gateways and looking up gateway GUIDs. It also
 * offers lazily created managers for credentials, options and the edge gateway. Each string-URL
 * overload turns the text into an absolute Uri with ToUrl and calls the Uri overload, which
 * normalizes it with NormalizeUrl before use. Asynchronous service calls are blocked on through
 * AwaitMessageLoop with the current Progress callback. Checkout needs the optional projects driver
 * and applies any encryption password set beforehand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;
using _3S.ElreVia.VersionCompatibilityManager;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
    /// <summary>
    /// Functionality exposed to scripts.
    /// This class has many dependencies to services and handlers interfaces.
    /// Considered to inject these to constructor to have some flexibility of mocking accordingly to production/test run.
    /// </summary>
    public sealed class AutomationServer : AbstractScriptManagerBase
    {
        /// <summary>
        /// Injected services; the constructor null-checks all of them except the projects driver
        /// and the edge gateway service is checked as edgeService.
        /// </summary>
        private readonly IOnlineManager _olm;
        private readonly IEngine _engine;
        private readonly IZaldetorGatewaySyncService _syncService;
        private readonly IObjectManager9 _objectManager;
        private readonly IZaldetorWorkflowService _workflowService;
        private readonly IZaldetorRestApiService _apiService;
        private readonly IScriptDriverProjects _projectDriver;
        private readonly IOptionsHelper _optionsHelper;
        private readonly ICASEdgeGatewayService _edgeGatewayService;

        /// <summary>
        /// Backing fields for the lazily created properties below; each stays null until its
        /// property is first read.
        /// </summary>
        private ZaldetorCredentialsManager _credentials, _proxyCredentials;
        private ZaldetorOptionsManager _options;
        private ZaldetorEdgeGatewayManager _egm;
        /// <summary>
        /// Set by provide_encryption_password_for_checkout and read by the checkout handler each
        /// time a password prompt is raised; while null, checkout attaches no handler.
        /// </summary>
        private string _encryptionPasswordForCheckout;

        internal AutomationServer(IScriptExecutor executor, IMessageLoopAwaiter messageLoopAwaiter,
            IOptionsHelper optionsHelper, ICASEdgeGatewayService edgeService,
            IZaldetorRestApiService apiService, IZaldetorGatewaySyncService syncService, IScriptDriverProjects projectDriver,
            IZaldetorWorkflowService workflowService, IEngine engine,
            IOnlineManager olm,
            IObjectManager9 objectManager
            )
            : base(executor, messageLoopAwaiter)
        {
            _optionsHelper = optionsHelper ?? throw new ArgumentNullException(nameof(optionsHelper));
            _edgeGatewayService = edgeService ?? throw new ArgumentNullException(nameof(edgeService));
            // Unlike the other services, the projects driver may be null; CheckProjectsDriver
            // guards the members that need it.
            _projectDriver = projectDriver;
            _apiService = apiService ?? throw new ArgumentNullException(nameof(apiService));
            _workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
            _engine = engine ?? throw new ArgumentNullException(nameof(engine));
            _objectManager = objectManager ?? throw new ArgumentNullException(nameof(objectManager));
            _syncService = syncService ?? throw new ArgumentNullException(nameof(syncService));
            _olm = olm ?? throw new ArgumentNullException(nameof(olm));
        }

        /// <summary>
        /// Throws NotSupportedException when no projects driver was injected, so project operations
        /// fail before any service is called.
        /// </summary>
        private void CheckProjectsDriver()
        {
            if (_projectDriver == null)
                throw new NotSupportedException("Script driver 'Projects' not installed!");
        }

        /// <summary>
        /// Created on first read and cached, so scripts get the same manager on every access; this
        /// one wraps the server credentials store, while proxy_credentials wraps the proxy store
        /// with the same class.
        /// </summary>
        public ZaldetorCredentialsManager credentials =>
            _credentials ?? (_credentials = new ZaldetorCredentialsManager(Executor, MessageLoopAwaiter, _optionsHelper.ServerCredentials));

        public ZaldetorCredentialsManager proxy_credentials =>
            _proxyCredentials ?? (_proxyCredentials = new ZaldetorCredentialsManager(Executor, MessageLoopAwaiter, _optionsHelper.ProxyCredentials));

        public ZaldetorOptionsManager options =>
            _options ?? (_options = new ZaldetorOptionsManager(Executor, MessageLoopAwaiter, _optionsHelper));

        public ZaldetorEdgeGatewayManager edge_gateway =>
            _egm ?? (_egm = new ZaldetorEdgeGatewayManager(Executor, MessageLoopAwaiter, _edgeGatewayService));

        /// <summary>
        /// Refreshes the named gateway first, then connects it to the server; both steps share one
        /// token source and are awaited in turn. A null proxy_url passes a null Uri, while any
        /// other value must parse as an absolute URI.
        /// </summary>
        public void connect_edge_to_server(string gateway, string server_url, string name, string description = "",
            string proxy_url = null, string proxy_user = null, string proxy_password = null)
        {
            var url = ToUrl(server_url);
            using (var cts = new CancellationTokenSource())
            using (var model = _edgeGatewayService.CreateConfigurationModel())
            {
                AwaitMessageLoop(model.CheckRefreshEdgeGateway(Progress, gateway, 1217), Progress, cts);
                AwaitMessageLoop(model.ConnectToServer(Progress, url, name, description, proxy_url == null ? null : new Uri(proxy_url), proxy_user, proxy_password), Progress, cts);
            }
        }

        public void replace_edge_gateway(string gateway, string server_url, long edge_id,
            string proxy_url = null, string proxy_user = null, string proxy_password = null)
        {
            var url = ToUrl(server_url);
            using (var cts = new CancellationTokenSource())
            using (var model = _edgeGatewayService.CreateConfigurationModel())
            {
                AwaitMessageLoop(model.CheckRefreshEdgeGateway(Progress, gateway, 1217), Progress, cts);
                // The server refresh runs after the gateway refresh and before the edge is looked
                // up in KnownEdgeGateways.
                AwaitMessageLoop(model.CheckRefreshServer(Progress, url), Progress, cts);
                // Single throws InvalidOperationException when no known edge, or more than one,
                // has edge_id.
                var edge = model.KnownEdgeGateways.Single(g => g.Id == edge_id);
                AwaitMessageLoop(model.ReplaceEdgeGateway(Progress, edge, proxy_url == null ? null : new Uri(proxy_url), proxy_user, proxy_password), Progress, cts);
            }
        }

        /// <summary>
        /// Provide the password to be used for encrypted objects (property definitions or objects) that have been replaced with placeholders during loading.
        /// Same semantic as PromptEncryptionPasswordEventHandler.Proceed - this password will directly be used.
        /// </summary>
        public void provide_encryption_password_for_checkout(string encryption_password)
        {
            // The password stays set for every later checkout on this instance until replaced;
            // passing null stops checkout from attaching the prompt handler.
            CheckProjectsDriver();
            _encryptionPasswordForCheckout = encryption_password;
        }

        public IExtendedObject<IScriptProject> checkout(string server_url,
            long project_id, long commit_id, string project_path, bool overwrite = false)
        {
            return checkout(ToUrl(server_url), project_id, commit_id, project_path, overwrite);
        }

        /// <param name="project_path">Project file path or folder location.</param>
        public IExtendedObject<IScriptProject> checkout(Uri server_url,
            long project_id, long commit_id, string project_path, bool overwrite = false)
        {
            // The projects driver is checked before the path or any network call.
            CheckProjectsDriver();

            // Only rooted paths are accepted; a relative one throws ArgumentOutOfRangeException
            // before the commit is fetched.
            if (!Path.IsPathRooted(project_path))
                throw new ArgumentOutOfRangeException(nameof(project_path), "Project path must be absolute.");

            server_url = NormalizeUrl(server_url);
            PromptEncryptionPasswordEventHandler passwordHandler = null;
            try
            {
                using (var cts = new CancellationTokenSource())
                {
                    // Commit metadata is fetched first because the project file name may come from
                    // it.
                    var commit = AwaitMessageLoop(_apiService.GetCommitOfProject(server_url, project_id, commit_id, cts.Token), Progress, cts);
                    var path = project_path;
                    // A path ending in .project, in any case, is used as the file itself;
                    // otherwise it is treated as a folder and the commit's ProjectFileName is
                    // appended, e.g. C:\work plus Plant.project gives C:\work\Plant.project.
                    if (!string.Equals(".project", Path.GetExtension(project_path), StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.IsNullOrWhiteSpace(commit.SourceInfo?.ProjectFileName))
                            throw new InvalidOperationException($"Commit {commit_id} has no file name defined!");
                        path = Path.Combine(project_path, commit.SourceInfo?.ProjectFileName);
                    }
                    // Creates the parent folder, which is a no-op if it exists, before the
                    // existence check, so a missing folder does not stop the checkout.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // Without overwrite, an existing target file aborts with an IOException before
                    // the workflow service is called.
                    if (!overwrite && File.Exists(path))
                        throw new IOException($"File {path} already exists", unchecked((int)0x80030050));
                    var i = new ZaldetorCheckoutInfo(server_url, commit, path, null);
                    // The handler answers each password prompt with the stored password and is
                    // attached only for this checkout.
                    if (_encryptionPasswordForCheckout != null)
                    {
                        passwordHandler = (sender, args) => args.Proceed(_encryptionPasswordForCheckout);
                        _objectManager.ProvideEncryptionPassword += passwordHandler;
                    }
                    // Called directly rather than through AwaitMessageLoop, as the primary
                    // project; the returned handle is wrapped as a script project object.
                    var handle = _workflowService.CheckoutProjectFromServer(i, Progress,
                        bPrimaryProject: true, updateFlags: VersionUpdateFlags.Default);
                    return _projectDriver.CreateScriptProject(handle);
                }
            }
            finally
            {
                // Runs even when the checkout throws, so the handler never stays attached after
                // this call.
                if (passwordHandler != null)
                    _objectManager.ProvideEncryptionPassword -= passwordHandler;
            }
        }

        public IList<object> synchronize_gateways(string server_url)
        {
            return synchronize_gateways(ToUrl(server_url));
        }

        public IList<object> synchronize_gateways(Uri server_url = null)
        {
            // Without a URL, falls back to the server of the primary project's Zaldetor reference;
            // with no primary project or no such reference, throws ArgumentNullException.
            if (server_url == null)
            {
                var project = _engine.Projects.PrimaryProject;
                if (project != null && _workflowService.TryGetZaldetorRef(project.Handle, out var zaldetorRef))
                    server_url = zaldetorRef.ServerUrl;
                else
                    throw new ArgumentNullException(nameof(server_url));
            }

            server_url = NormalizeUrl(server_url);
            using (var cts = new CancellationTokenSource())
            {
                var result = AwaitMessageLoop(_syncService.SynchronizeGatewaysAsync(server_url, Progress), Progress, cts);
                // Builds a Python list of (gateway name, gateway GUID, model ID) tuples so scripts
                // get native types; an empty result gives an empty list.
                var outer = Executor.Engine.CreatePythonList();
                foreach (var tuple in result)
                {
                    var gw = tuple.Item1;
                    var model = tuple.Item2;
                    var inner = Executor.Engine.CreatePythonTuple(gw.Name, gw.GatewayGuid, model.ID);
                    outer.Add(inner);
                }
                return outer;
            }
        }

        public Guid? find_gateway_guid(string server_url, long gateway_id)
        {
            return find_gateway_guid(ToUrl(server_url), gateway_id);
        }

        public Guid? find_gateway_guid(Uri server_url, long gateway_id)
        {
            // Tenant and cluster names come from the normalized URL and must both match the
            // gateway's stored parameters, together with the driver GUID and gateway id.
            server_url = NormalizeUrl(server_url);
            var tenant = UriHelper.GetTenantName(server_url);
            var cluster = UriHelper.GetClusterName(server_url);
            // SingleOrDefault returns null when no gateway matches and throws
            // InvalidOperationException when several do.
            return _olm.GetGateways()
                .SingleOrDefault(g => g.DriverGuid == ZaldetorGatewayDriver.DriverGuid
                    && tenant.Equals(ZaldetorGatewayDriver.ParamServerTenant[g])
                    && cluster.Equals(ZaldetorGatewayDriver.ParamServerCluster[g])
                    && gateway_id.Equals(ZaldetorGatewayDriver.ParamGatewayId[g])
                )?.GatewayGuid;
        }

        /// <summary>
        /// Delegates to NodeIdAddressHelper.ToNodeIdBasedAddress; no URL or service is involved
        /// here.
        /// </summary>
        public string calculate_plc_address(long plc_id)
        {
            return NodeIdAddressHelper.ToNodeIdBasedAddress(plc_id);
        }
    }
}

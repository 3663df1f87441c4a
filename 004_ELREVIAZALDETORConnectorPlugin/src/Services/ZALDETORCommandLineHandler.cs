/*
 * Turns the handleUrl and continueZaldetorConnectorAction command-line options into a server
 * checkout or a checkout followed by a PLC login. ZALDETORUrlCmdLineDescription parses the URL
 * into a checkout or login object. TryParseContinuationInfo reads the zaldetorCont file beside the
 * project, and Validate keeps that file only if it matches the URL. The handler then opens the
 * checkout dialog, checks the project out and, for a login, rewrites the device's communication
 * settings before running the login command. WriteInfoAndCreateCommandLineArguments writes that
 * file and builds restart arguments that parse back through the same code.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using System;
using System.IO;
using System.Text;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.VersionCompatibilityManager;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using Newtonsoft.Json.Converters;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core;
using Newtonsoft.Json;
using System.Globalization;
using System.Diagnostics;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Plug-in entry point. Once the UI is ready, it reads the handleUrl and
    /// continueZaldetorConnectorAction options and runs a checkout or a PLC login. It also writes the
    /// continuation file and builds the arguments used to resume after a restart.
    /// </summary>
    [SystemInterface("{7BFF59B4-81B2-42FB-914F-7583E2947B59}")]
    [TypeGuid("{7BFF59B4-81B2-42FB-914F-7583E2947B59}")]
    public class ZALDETORCommandLineHandler : ISystemInstanceRequiresInitialization, IZaldetorCommandLineHandler
    {
        /// <summary>
        /// Identifies the standard command that HandleLogin executes last, after the active
        /// application has been set.
        /// </summary>
        static readonly Guid LOGIN_ACTIVE_APPLICATION_COMMAND_GUID = new Guid("{C7A2DCEA-D175-45b1-A85B-4D589BCDBCBE}");
        private const string ContExtension = "zaldetorCont";

        /// <summary>
        /// Null and default values are left out of the zaldetorCont file, so absent properties come back
        /// as null or default when the file is read.
        /// </summary>
        static readonly Newtonsoft.Json.JsonSerializerSettings ZaldetorContJsonSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
            Formatting = Newtonsoft.Json.Formatting.None
        };

        /// <summary>
        /// Must stay equal to ZaldetorContinueConnectorActionCmdLineDescription.CMD_NAME, because
        /// the engine's command-line manager looks the option up under this name.
        /// </summary>
        internal static string ContinuationCmdName
        {
            get { return "continueZaldetorConnectorAction"; }
        }

        private static string UrlHandlerCmdName
        {
            get { return ZALDETORUrlCmdLineDescription.CMD_NAME; }
        }

        /// <summary>
        /// Subscribes before the UI exists so that Engine_UIReady can do the work later. It also
        /// rejects a command line whose handleUrl argument is not the last one.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.Engine.UIReady += Engine_UIReady;
            // Any project switch drops the cached archive categories, which
            // TryParseContinuationInfo also clears around deserialization.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += (_, __) => { ProjectArchiveCategoryHelper.ClearCategoriesCache(); };
            var args = Environment.GetCommandLineArgs();

            for (int i = 0; i < args.Length; i++)
            {
                // The check rejects any argument that starts with --handleUrl unless it is the
                // final one. WriteInfoAndCreateCommandLineArguments therefore puts the URL
                // argument last.
                if (args[i].StartsWith("--" + ZALDETORUrlCmdLineDescription.CMD_NAME) && i != args.Length - 1)
                {
                    MessageBox.Show(Resources.PromptCommandLineArgumentsInvalid, Resources.PromptCommandLineArgumentsInvalidHeader,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Exit code 1 marks the invalid command line; the process ends here before any
                    // UI work.
                    APEnvironment.Engine.Shutdown();
                    Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Called between the long-running steps below, all of which run from the UIReady handler.
        /// </summary>
        private static Action DoEvents { get { return AsyncHelper.DoEvents; } }

        /// <summary>
        /// Carries no error to the user. Engine_UIReady catches it and closes the engine with exit
        /// code 0 when a dialog returns null.
        /// </summary>
        private class SilentExitException : Exception
        {
            public SilentExitException() { }
            public SilentExitException(string message) : base(message) { }
            public SilentExitException(string message, Exception innerException) : base(message, innerException) { }
        }

        /// <summary>
        /// Order matters: the continuation option is read and parsed before the URL, so a faulty
        /// zaldetorCont file throws before any dialog opens. Where an exception ends up depends on
        /// whether a primary project is open at that moment.
        /// </summary>
        private void Engine_UIReady()
        {
            DoEvents();
            IProgressCallback progress = null;
            // The placeholder shows up in the exception report if a failure happens before the
            // real option values have been read.
            string continuationOrPath = "<not set>";
            string cmdLine = continuationOrPath;

            try
            {
                continuationOrPath = APEnvironment.Engine.CommandLineManager.GetOption(ContinuationCmdName);
                var continuationInfoOrNull = TryParseContinuationInfo(continuationOrPath);
                cmdLine = APEnvironment.Engine.CommandLineManager.GetOption(UrlHandlerCmdName);
                var parsedCommandLine = ZALDETORUrlCmdLineDescription.TryParseCommandLine(cmdLine);

                // A null parse result means no handleUrl option, or a URL that is not a ZALDETOR
                // command, so nothing runs. Each of the two command types starts the lengthy
                // operation before validating.
                switch (parsedCommandLine)
                {
                    case null: // nothing to see here
                        break;
                    case ZALDETORParsedCheckoutCommandLineUrl checkout:
                        progress = APEnvironment.Engine.StartLengthyOperation();
                        DoEvents();
                        Validate(checkout, ref continuationInfoOrNull, continuationOrPath);
                        HandleCheckout(checkout, continuationInfoOrNull, progress);
                        break;
                    case ZALDETORParsedAppLoginCommandLineUrl plcLogin:
                        progress = APEnvironment.Engine.StartLengthyOperation();
                        DoEvents();
                        Validate(plcLogin, ref continuationInfoOrNull, continuationOrPath);
                        // Passed by ref because HandleLogin finishes the progress itself and sets
                        // it to null before running the login command.
                        HandleLogin(plcLogin, continuationInfoOrNull, ref progress);
                        break;
                }
            }
            catch (SilentExitException)
            {
                // A null dialog result closes the engine quietly with exit code 0.
                APEnvironment.Engine.Shutdown();
                Environment.Exit(0);
            }
            catch (Exception ex) when (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                // Reached only when no primary project is open, so after reporting there is
                // nothing to stay open for and the process exits with code 1. The report gets both
                // raw option values.
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex, null, "ZaldetorCommandLineHandler_Exception_Exit", new object[] { ex, cmdLine, continuationOrPath});
                APEnvironment.Engine.Shutdown();
                Environment.Exit(1);
            }
            catch (Exception ex)
            {
                // With a project already open, the error is reported and the engine keeps running.
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex, null, "ZaldetorCommandLineHandler_Exception_NoExit", new object[] { ex, cmdLine, continuationOrPath });
            }
            finally
            {
                // Skipped when HandleLogin has already finished the progress and nulled the
                // variable, so Finish is not called twice.
                if (progress != null)
                {
                    progress.Finish();
                }
            }
        }

        /// <summary>
        /// Keeps the continuation info only when it is a pure checkout entry that matches the URL's
        /// commit, project and server host, and the project file still exists. Otherwise it logs
        /// the entry as stale and sets the ref argument to null, so HandleCheckout starts from
        /// fresh info.
        /// </summary>
        internal void Validate(ZALDETORParsedCheckoutCommandLineUrl checkout, ref ZaldetorCommandLineContinuationInfo infoOrNull, string path)
        {
            if (infoOrNull == null)
                return;

            if (infoOrNull.Operation != ZaldetorCommandLineContinuationOperation.Checkout ||
                infoOrNull.LoginInfo != null ||
                infoOrNull.CheckoutInfo == null ||
                infoOrNull.CheckoutInfo.SelectedCommit.ID != checkout.CommitId ||
                infoOrNull.CheckoutInfo.SelectedCommit.Project?.ID != checkout.ProjectId ||
                infoOrNull.CheckoutInfo.ServerUrl.Host != checkout.ServerHostName ||
                !File.Exists(path))
            {
                ZALDETORMessage.CreateAndAddErrorMessage($"Ignoring stale zaldetorCont file at {ContPathFrom(path)}");
                infoOrNull = null;
            }
        }


        /// <summary>
        /// For a login, the stored entry needs both LoginInfo and CheckoutInfo. Application ID, PLC
        /// ID and host must match the URL, and the host must also match the stored checkout's
        /// server host.
        /// </summary>
        internal void Validate(ZALDETORParsedAppLoginCommandLineUrl checkout, ref ZaldetorCommandLineContinuationInfo infoOrNull, string path)
        {
            if (infoOrNull == null)
                return;

            if (infoOrNull.Operation != ZaldetorCommandLineContinuationOperation.Login ||
                infoOrNull.LoginInfo == null ||
                infoOrNull.CheckoutInfo == null ||
                infoOrNull.LoginInfo.ApplicationId != checkout.ApplicationId ||
                infoOrNull.LoginInfo.PlcId != checkout.PlcId ||
                infoOrNull.LoginInfo.ServerHostName != checkout.ServerHostName ||
                infoOrNull.CheckoutInfo.ServerUrl.Host != checkout.ServerHostName ||
                !File.Exists(path))
            {
                ZALDETORMessage.CreateAndAddErrorMessage($"Ignoring stale zaldetorCont file at {ContPathFrom(path)}");
                infoOrNull = null;
            }
        }

        /// <summary>
        /// A null dialog result becomes SilentExitException. Otherwise the checkout runs with the
        /// shared progress and VersionUpdateFlags.NoUI.
        /// </summary>
        private static void HandleCheckout(ZALDETORParsedCheckoutCommandLineUrl checkout, ZaldetorCommandLineContinuationInfo infoOrNull, IProgressCallback progress)
        {
            // Without a continuation file, an empty checkout entry is created, and the dialog
            // receives it together with the URL's IDs.
            var info = infoOrNull ?? new ZaldetorCommandLineContinuationInfo(ZaldetorCommandLineContinuationOperation.Checkout);

            var checkoutInfo = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETOROpenFromServerDialog(info, checkout.ServerUrl, checkout.ProjectId, checkout.CommitId);
            if (checkoutInfo == null)
                throw new SilentExitException();

            APEnvironment.ZaldetorWorkflowService.CheckoutProjectFromServer(checkoutInfo, progress, true, VersionUpdateFlags.NoUI);
        }

        /// <summary>
        /// Resolves boot application → project application → installed PLC from the server, in that
        /// order. The first two IDs come from the URL and the third from the boot application. Any
        /// missing item throws ZALDETORNotFoundException.
        /// </summary>
        internal void HandleLogin(ZALDETORParsedAppLoginCommandLineUrl login, ZaldetorCommandLineContinuationInfo infoOrNull, ref IProgressCallback progress)
        {
            // The token source lets each of the three server requests be cancelled through the
            // abortable progress.
            using (var source = new CancellationTokenSource())
            {
                progress.NextTask(Resources.ZALDETORCommandLineHandlerFetchingInfoFromServer);
                progress.Abortable = true;
                DoEvents();

                // The boot application lookup comes first because its ProjectApplicationID is
                // needed for the next request.
                var bootApp = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetBootApplicationAsync(login.ServerUrl, login.ApplicationId, source.Token), progress, source);
                if (bootApp == null)
                    throw new ZALDETORNotFoundException(string.Format(Resources.ZALDETORCommandLineHandlerBootAppNotFoundErrorMessage,  login.ApplicationId, login.ServerUrl));

                // The project application provides the ProjectID and CommitID for the checkout
                // dialog, and its ObjectGuid later locates the application object in the
                // checked-out project.
                var app = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetProjectApplicationAsync(login.ServerUrl, bootApp.ProjectApplicationID, source.Token), progress, source);
                if (app == null)
                    throw new ZALDETORNotFoundException(string.Format(Resources.ZALDETORCommandLineHandlerProjectAppNotFoundErrorMessage, bootApp.ProjectApplicationID, login.ServerUrl));

                var plc = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetInstalledPlc(login.ServerUrl, login.PlcId, source.Token), progress, source);
                if (plc == null)
                    throw new ZALDETORNotFoundException(string.Format(Resources.ZALDETORCommandLineHandlerPlcNotFoundServer, login.PlcId, login.ServerUrl));

                // A fresh login entry only has LoginInfo set; its CheckoutInfo stays null here.
                var info = infoOrNull ?? new ZaldetorCommandLineContinuationInfo(login);

                var checkoutInfo = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETOROpenFromServerDialog(info, login.ServerUrl, app.ProjectID, app.CommitID);
                if (checkoutInfo == null)
                    throw new SilentExitException();

                var hProject = APEnvironment.ZaldetorWorkflowService.CheckoutProjectFromServer(checkoutInfo, progress, true, VersionUpdateFlags.NoUI);
                var project = APEnvironment.Engine.Projects.PrimaryProject;
                // The checkout must have made the returned project the primary project. Every
                // later step reads PrimaryProject and hProject as the same project.
                System.Diagnostics.Trace.Assert(hProject == project.Handle);
                DoEvents();

                // The device communication settings must point at the PLC before the login command
                // runs against the active application.
                PrepareCommunicationSettings(login, progress, plc, app, hProject);
                project.ActiveApplication = app.ObjectGuid;
                DoEvents();

                // Finished here rather than in Engine_UIReady's finally, so the progress is closed
                // before the login command starts.
                progress.Finish();
                progress = null;

                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(LOGIN_ACTIVE_APPLICATION_COMMAND_GUID, false);
            }
        }

        /// <summary>
        /// Points the application's device at the PLC through the gateway synchronized for the
        /// PLC's first transport. Storage is either the local communication settings or the device
        /// object. The device object is always handed back to the object manager with a dirty flag
        /// that is true only if something changed.
        /// </summary>
        private void PrepareCommunicationSettings(ZALDETORParsedAppLoginCommandLineUrl login, IProgressCallback progress, InstalledPLCModelBinding plc, ELREVIA.ZALDETOR.AutomationServerCommon.Source.Application app, int projectHandle)
        {
            var gateways = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorGatewaySyncService.SynchronizeGatewaysAsync(login.ServerUrl, progress));

            progress.NextTask(Resources.ZALDETORCommandLineHandlerPrepareLoginMessage);

            // Keys are gateway IDs from the synchronized pairs. ToDictionary throws
            // ArgumentException if two pairs share an ID.
            var supportGateways = gateways.ToDictionary(t => t.Item2.ID,
                                                        t => t.Item1);

            // Only the first transport is used. First throws on an empty list, and the dictionary
            // lookup on the next line throws KeyNotFoundException if no synchronized gateway has
            // that node ID.
            var commNodeId = plc.Transports.First().CommunicationNodeId;
            var gateway = supportGateways[commNodeId];

            // The chain runs from application object to its device GUID to the online device, then
            // to the device object, which is opened for modification.
            var appObj = (IOnlineApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, app.ObjectGuid).Object;

            var device = (IOnlineDevice10)APEnvironment.OnlineMgr.GetOnlineDevice(appObj.DeviceGuid);
            var deviceObjWrapper = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, device.DeviceObjectGuid);

            // The address is built from the PLC's ID, not from any address field of the transport.
            var addr =  ZaldetorGatewayDriver.CreateDeviceAddress(NodeIdAddressHelper.ToNodeIdBasedAddress(plc.Id));

            var dirty = false;
            try
            {
                var commSettings = ((IDeviceObject)deviceObjWrapper.Object).CommunicationSettings;
                // When the settings are stored locally, only the local settings are written. The
                // function then returns with dirty still false, so the project's device object is
                // released unchanged.
                if (commSettings is ICommunicationSettingsWithStorageLocation localSettings && localSettings.SaveLocally)
                {
                    localSettings.SetLocalCommunicationSettings(gateway.GatewayGuid, addr);
                    return;
                }

                // Each property is written only if it differs, so an already correct device is
                // released with dirty false.
                if (gateway.GatewayGuid != commSettings.Gateway)
                {
                    commSettings.Gateway = gateway.GatewayGuid;
                    dirty = true;
                }

                if (commSettings.Address == null || !addr.Equals(commSettings.Address))
                {
                    commSettings.Address = addr;
                    dirty = true;
                }

                if (commSettings is ICommunicationSettings5 ss && ss.TrackingMode != DeviceTrackingMode.AddressBased)
                {
                    ss.TrackingMode = DeviceTrackingMode.AddressBased;
                    dirty = true;
                }


                // Clearing the name only after a real change leaves an unchanged device's stored
                // name alone.
                if (dirty && commSettings is ICommunicationSettings2 s2)
                    s2.Name = "";
            }
            finally
            {
                // Runs even when an exception is thrown above, so the object opened for
                // modification is always handed back.
                APEnvironment.ObjectMgr.SetObject(deviceObjWrapper, dirty, this);
            }
        }

        /// <summary>
        /// Returns null for an empty, relative or non-existent project path. Once the project
        /// exists, a missing or unreadable zaldetorCont file beside it throws. Null JSON and a project
        /// path that differs from the stored one throw FormatException.
        /// </summary>
        internal static ZaldetorCommandLineContinuationInfo TryParseContinuationInfo(string projectPath)
        {
            // Reads the file only for an absolute path to an existing project. A relative or empty
            // option yields null, which the option's Check turns into a FormatException.
            if(string.IsNullOrEmpty(projectPath) || !Path.IsPathRooted(projectPath) || !File.Exists(projectPath))
            {
                return null;
            }

            var continuationPath = ContPathFrom(projectPath);
            var json = File.ReadAllText(continuationPath, Encoding.UTF8);
            // The cache is cleared on both sides of deserialization.
            ProjectArchiveCategoryHelper.ClearCategoriesCache();
            // Deserialization runs with default settings. Properties left out by
            // ZaldetorContJsonSettings when writing come back as null or default.
            var infoOrNull = JsonConvert.DeserializeObject<ZaldetorCommandLineContinuationInfo>(json);
            ProjectArchiveCategoryHelper.ClearCategoriesCache();

            if (infoOrNull == null)
                throw new FormatException($"Continuation File {continuationPath} parsed as null!");

            // This is an ordinal, case-sensitive string comparison. For example, C:\P\x.project
            // against a stored c:\p\x.project throws.
            if (!Equals(projectPath, infoOrNull.CheckoutInfo.ProjectPath))
                throw new FormatException($"Project path mismatch: '{projectPath}' != '{infoOrNull.CheckoutInfo.ProjectPath}'");

            return infoOrNull;
        }

        /// <summary>
        /// Example: C:\p\x.project becomes C:\p\x.zaldetorCont.
        /// </summary>
        internal static string ContPathFrom(string projectPath)
        {
            return Path.ChangeExtension(projectPath, ContExtension);
        }

        /// <summary>
        /// Any failure while deleting is reported as an error message and not rethrown.
        /// </summary>
        internal static void DropContinuationFileIfExists(string projectPath)
        {
            try
            {
                string continuationPath = ContPathFrom(projectPath);

                if (File.Exists(continuationPath))
                {
                    File.Delete(continuationPath);
                }
            }
            catch (Exception ex)
            {
                ZALDETORMessage.CreateAndAddErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Writes the zaldetorCont file next to the project and returns the two restart arguments. The
        /// URL argument comes last, which satisfies the check in OnAllSystemInstancesAvailable.
        /// </summary>
        public string[] WriteInfoAndCreateCommandLineArguments(string projectPath, ZaldetorCommandLineContinuationInfo info)
        {
            // Each value below is wrapped in escaped double quotes, so a quote inside the path
            // would end the value early.
            if (projectPath.Contains('"'))
                throw new InvalidOperationException(Resources.PathCheckInvalidCharacter);

            if (!File.Exists(projectPath))
                throw new FileNotFoundException($"Project file {projectPath} does not exist", projectPath);

            // The stored path has to match exactly, because TryParseContinuationInfo applies the
            // same comparison when the file is read after the restart.
            if (!Equals(projectPath, info.CheckoutInfo.ProjectPath))
                throw new FormatException($"Project path mismatch: '{projectPath}' != '{info.CheckoutInfo.ProjectPath}'");

            var continuationPath = ContPathFrom(projectPath);
            var json = JsonConvert.SerializeObject(info, ZaldetorContJsonSettings);
            File.WriteAllText(continuationPath, json, Encoding.UTF8);

            // The URL is rebuilt from the continuation info, so the restarted process sees the
            // same command again.
            var url = ZALDETORUrlCmdLineDescription.CreateZaldetorCommandLineUrl(info);

            // Example: the project C:\p\x.project gives
            // --continueZaldetorConnectorAction=\"C:\p\x.project\", followed by
            // --handleUrl=\"<url>\".
            return new[]
            {
                "--" + ContinuationCmdName + "=\\\"" + projectPath + "\\\"",
                "--" + UrlHandlerCmdName + "=\\\"" + url + "\\\""
            };
        }
    }

    /// <summary>
    /// Shared base for both parsed commands. It accepts only a DNS host name and builds the
    /// server's HTTPS root URL from it.
    /// </summary>
    public abstract class ZALDETORParsedCommandLineUrl
    {
        public string ServerHostName;
        public Uri ServerUrl;

        protected ZALDETORParsedCommandLineUrl(string serverHostName)
        {
            if (string.IsNullOrWhiteSpace(serverHostName))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(serverHostName));
            }

            // IP literals are rejected: CheckHostName returns IPv4 or IPv6 for them, not Dns.
            if (Uri.CheckHostName(serverHostName) != UriHostNameType.Dns)
            {
                throw new FormatException("invalid host name!");
            }

            ServerHostName = serverHostName;
            ServerUrl = new UriBuilder
            {
                Scheme = "https",
                Host = serverHostName,
            }.Uri;
        }
    }

    internal sealed class ZALDETORParsedCheckoutCommandLineUrl : ZALDETORParsedCommandLineUrl
    {
        public long ProjectId;
        /// <summary>
        /// Null when the URL gives no commit. Validate then treats any stored checkout as stale.
        /// </summary>
        public long? CommitId;

        public ZALDETORParsedCheckoutCommandLineUrl(string serverHostName, long projectId, long? commitId) : base(serverHostName)
        {
            ProjectId = projectId;
            CommitId = commitId;
        }
    }

    [TypeGuid("{B8081D7C-F09A-4D3C-B90B-6A267EC4EA79}")]
    public class ZALDETORUrlCmdLineDescription : ICommandLineOptionDescription
    {
        internal const string CMD_NAME = "handleUrl";

        /// <summary>
        /// Null as DefaultValue means that an absent option is read back as null, which
        /// TryParseCommandLine treats as "no URL".
        /// </summary>
        public string DefaultValue => null;
        public bool Unique => false;

        public string CmdName => CMD_NAME;
        public string CmdDescription => Resources.UrlCmdLineDesc_Description;
        public bool Mandatory => false;
        public string AliasFor => string.Empty;

        /// <summary>
        /// The engine's option check; values that are not ZALDETOR URLs are rejected here with a
        /// FormatException.
        /// </summary>
        public void Check(string value)
        {
            if (TryParseCommandLine(value) == null)
            {
                throw new FormatException("No valid ZALDETOR Connector URL!");
            }
        }

        /// <summary>
        /// Returns null for blank input or URLs of another scheme or host, but throws for malformed
        /// ZALDETOR URLs. Callers thus tell "not for us" apart from "ours but broken".
        /// </summary>
        internal static ZALDETORParsedCommandLineUrl TryParseCommandLine(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // A relative or invalid string throws UriFormatException here instead of returning
            // null.
            var uri = new Uri(value.Trim(), UriKind.Absolute);
            var segments = uri.Segments;

            if (uri.Scheme != "elrevia" ||
                uri.Host != "elrevia.com" ||
                segments.Length < 2 ||
                segments[0] != "/" ||
                segments[1] != "zaldetor/")
            {
                return null;
            }

            // Once the URL is known to be a ZALDETOR URL, any segment count other than four is an
            // error, not a null.
            if (segments.Length != 4)
                throw new FormatException($"Cannot process ZALDETOR command URL {uri}");

            var target = segments[2].Trim('/');
            var command = segments[3].Trim('/');
            // Keys in this collection are matched regardless of case. That is why the plcId
            // written by CreateZaldetorCommandLineUrl is found as plcid.
            var parameters = System.Web.HttpUtility.ParseQueryString(uri.Query);

            if (target == "project" && command == "checkout")
            {
                string serverHost;
                long projectId;
                long? commitId;

                // A non-empty uri parameter holds a whole server URL and replaces the separate
                // server, project and commit parameters.
                var uriOrNull = parameters["uri"];

                if (string.IsNullOrEmpty(uriOrNull))
                {
                    serverHost = GetHostName(parameters, "server");
                    projectId = GetLongValue(parameters, "project");
                    commitId = GetLongValueIf(parameters, "commit");
                }
                else
                {
                    var cmdUrl = new Uri(uriOrNull, UriKind.Absolute);
                    var cmdParameters = System.Web.HttpUtility.ParseQueryString(cmdUrl.Query);
                    serverHost = cmdUrl.Host;
                    projectId = long.Parse(cmdUrl.Segments[3]);
                    commitId = GetLongValueIf(cmdParameters, "commit");
                }

                return new ZALDETORParsedCheckoutCommandLineUrl(serverHost, projectId, commitId);
            }
            else if (target == "application" && command == "login")
            {
                // Both IDs are required; GetLongValue throws if either is missing or not a number.
                var serverHost = GetHostName(parameters, "server");
                var plcId = GetLongValue(parameters, "plcid");
                var applicationId = GetLongValue(parameters, "appid");
                return new ZALDETORParsedAppLoginCommandLineUrl(serverHost, applicationId, plcId);
            }
            else
            {
                throw new FormatException($"Cannot process ZALDETOR command URL {uri}");
            }
        }

        /// <summary>
        /// Builds the reverse of TryParseCommandLine: the same scheme and host, a three-part path
        /// after the root and the query keys the parser reads. The restart therefore yields the
        /// same command.
        /// </summary>
        internal static string CreateZaldetorCommandLineUrl(ZaldetorCommandLineContinuationInfo info)
        {
            var uriBuilder = new UriBuilder("elrevia", "elrevia.com");
            // Parsing an empty query yields a collection whose ToString URL-encodes the values
            // added below.
            var parameters = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
            parameters.Add("server", info.CheckoutInfo.ServerUrl.Host);

            switch (info.Operation)
            {
                case ZaldetorCommandLineContinuationOperation.Checkout:
                    uriBuilder.Path = "/zaldetor/project/checkout";
                    parameters.Add("commit", info.CheckoutInfo.SelectedCommit.ID.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("project", info.CheckoutInfo.SelectedCommit.Project?.ID.ToString(CultureInfo.InvariantCulture));
                    break;
                case ZaldetorCommandLineContinuationOperation.Login:
                    uriBuilder.Path = "/zaldetor/application/login";
                    parameters.Add("plcId", info.LoginInfo.PlcId.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("appid", info.LoginInfo.ApplicationId.ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown operation {info.Operation}");
            }

            uriBuilder.Query = parameters.ToString();
            return uriBuilder.ToString();
        }

        /// <summary>
        /// Blank or missing means null. Any other text must be an invariant-culture integer or
        /// parsing throws.
        /// </summary>
        internal static long? GetLongValueIf(System.Collections.Specialized.NameValueCollection parameters, string name)
        {
            var text = parameters[name];
            return string.IsNullOrWhiteSpace(text) ? default(long?) : long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A missing key passes null to long.Parse, which throws ArgumentNullException, so the
        /// parameter is effectively mandatory.
        /// </summary>
        internal static long GetLongValue(System.Collections.Specialized.NameValueCollection parameters, string name)
        {
            return long.Parse(parameters[name], NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Accepts only a non-blank DNS host name and throws FormatException for anything else,
        /// including IP addresses.
        /// </summary>
        internal static string GetHostName(System.Collections.Specialized.NameValueCollection parameters, string name)
        {
            var hostName = parameters[name];
            return !string.IsNullOrWhiteSpace(hostName) && Uri.CheckHostName(hostName) == UriHostNameType.Dns ? hostName : throw new FormatException("Invalid Hostname");
        }
    }

    /// <summary>
    /// Describes the internal option that points at the project file whose zaldetorCont sibling
    /// holds the state to resume.
    /// </summary>
    [TypeGuid("{A9584BFB-C252-474A-A9DD-4011DEFDED83}")]
    public class ZaldetorContinueConnectorActionCmdLineDescription : ICommandLineOptionDescription
    {
        internal const string CMD_NAME = "continueZaldetorConnectorAction";

        public string DefaultValue => null;
        /// <summary>
        /// Unlike handleUrl, this option is marked unique.
        /// </summary>
        public bool Unique => true;
        public string CmdName => CMD_NAME;
        public string CmdDescription => "Internal command: Continue a connector operation after an installation upgrade.";
        public bool Mandatory => false;
        public string AliasFor => string.Empty;

        /// <summary>
        /// The option is rejected when TryParseContinuationInfo returns null. Parse failures inside
        /// it throw on their own.
        /// </summary>
        public void Check(string value)
        {
            if(ZALDETORCommandLineHandler.TryParseContinuationInfo(value) == null)
            {
                throw new FormatException("No valid ZALDETOR continuation info at $" + ZALDETORCommandLineHandler.ContPathFrom(value) + "!");
            }
        }
    }

    /// <summary>
    /// The record persisted in the zaldetorCont file: which operation to resume, the checkout
    /// details and, for a login, the parsed login URL.
    /// </summary>
    public sealed class ZaldetorCommandLineContinuationInfo
    {
        /// <summary>
        /// The operation is stored by name in the zaldetorCont file.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof (StringEnumConverter))]
        public ZaldetorCommandLineContinuationOperation Operation { get; }

        /// <summary>
        /// Must be set before the info is written or turned into a URL, since both read its
        /// ProjectPath and ServerUrl.
        /// </summary>
        public ZaldetorCheckoutInfo CheckoutInfo { get; set; }

        public ZALDETORParsedAppLoginCommandLineUrl LoginInfo { get; set; }

        /// <summary>
        /// Json.NET passes the stored operation through this parameter, since the property has no
        /// setter.
        /// </summary>
        [JsonConstructorAttribute]
        public ZaldetorCommandLineContinuationInfo(ZaldetorCommandLineContinuationOperation operation)
        {
            Operation = operation;
        }

        /// <summary>
        /// Creates a login entry whose CheckoutInfo is still null. It is filled in before the entry
        /// is written or used to rebuild the URL.
        /// </summary>
        public ZaldetorCommandLineContinuationInfo(ZALDETORParsedAppLoginCommandLineUrl loginInfo) : this(ZaldetorCommandLineContinuationOperation.Login)
        {
            LoginInfo = loginInfo;
        }
    }

    /// <summary>
    /// Both IDs come from the appid and plcid query parameters of a login URL.
    /// </summary>
    public sealed class ZALDETORParsedAppLoginCommandLineUrl : ZALDETORParsedCommandLineUrl
    {
        public long ApplicationId;
        public long PlcId;

        public ZALDETORParsedAppLoginCommandLineUrl(string serverHostName, long applicationId, long plcId) : base(serverHostName)
        {
            ApplicationId = applicationId;
            PlcId = plcId;
        }
    }
}

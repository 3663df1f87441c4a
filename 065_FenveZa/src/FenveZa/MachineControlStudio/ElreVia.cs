using FenveZa.MachineControlStudio.CommandLineOptions;
using System;
using System.Reflection;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Licensing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Controls.MessageBoxes;
using PELTELOR.ElreVia.Main;


using System.IO;
using System.Threading;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Messages;
using FenveZa.MachineControlStudio.Options;
using _3S.ElreVia.Controls.Common;
using FenveZa.MachineControlStudio.Helpers;
using System.Diagnostics;
using _3S.ElreVia.PInvoke;
using System.Text;
using System.Security.Principal;
using System.Runtime.CompilerServices;
using _3S.ElreVia.Core.LanguageModel;
using Microsoft.Win32;

namespace FenveZa.MachineControlStudio
{
	class ElreVia
	{
        private static Microsoft.Win32.SafeHandles.SafeFileHandle _stdIn;
        private static Microsoft.Win32.SafeHandles.SafeFileHandle _stdOut;
        private static Microsoft.Win32.SafeHandles.SafeFileHandle _stdErr;

        private static bool _bUseShadowCopy = true;
        private bool _autoSaveCrashReport;
        private string _stAdditionalFolder;

        private static readonly Guid GuidScriptmessagecategory = new Guid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}");
        private static readonly Guid GuidFrame = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        #region Private constants

        /// <summary>
        /// Command line option name for the profile option
        /// </summary>
        private const string CmdlineOptionProfile = "profile";

        /// <summary>
        /// Command line option name for the culture option
        /// </summary>
        private const string CmdlineOptionCulture = "culture";

        private const string MCSProfileRef = "machine control studio";

        #endregion

        #region Internal Constants

        private const string SCRIPT_ENGINE_ITF = "_3S.ElreVia.ScriptEngine.IScriptEngine";

        /// <summary>
        /// Command line option name for the noUI option
        /// </summary>
        internal const string CmdlineOptionNoui = "noUI";

        /// <summary>
        /// Command line option name for the installed option
        /// </summary>
        internal const string CmdlineOptionInstalled = "installed";

        /// <summary>
        /// Command line option name for the skipunlicensedplugins option
        /// </summary>
        internal const string CmdlineOptionSkipunlicensedplugins = "skipunlicensedplugins";

        /// <summary>
        /// Command line option name for the textPrompts option
        /// </summary>
        internal const string CmdlineOptionTextprompts = "textPrompts";

        /// <summary>
        /// Command line option name for the noShadowCopy option
        /// </summary>
        internal const string CmdlineOptionNoShadowCopy = "noShadowCopy";

        /// <summary>
        /// Command line option name for the canaryMode option
        /// </summary>
        internal const string CmdLineOptionCanaryMode = "canaryMode";
        #endregion

        internal const string CMDLINE_OPTION_AUTOSAVECRASHREPORT = "autoSaveCrashReport";
        internal const string CMDLINE_OPTION_ADDITIONALFOLDER = "additionalfolder";

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
        [STAThread]
		static void Main()
        {
            // Register root exception handler that writes a crash log into the cwd and terminates
            // the application if any exception is triggered before any plugin was instanciated.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledExceptionRoot);

            // Delete old CrashLog file if it exists
            if (File.Exists(CrashLogFileName))
            {
                try
                {
                    File.Delete(CrashLogFileName);
                }
                catch (Exception)
                {
                }
            }

            Application.EnableVisualStyles();
            Application.DoEvents();

            new ElreVia().Run();

            Environment.Exit(0);
        }

        // Returns an empty string if no profile is installed or the registry does not exist since this
        // method is also used in NoUI mode.
        //
        // Registry content for a file open command looks like this sample:
        // "C:\Program Files (x86)\FenveZa\Machine Control Studio\MachineControlStudio.exe"
        //     --profile="Machine Control Studio V1.4.1 (Development) [ELREVIA V3.5 SP2 Patch4, order no.: 1300]"
        //     --referenceProfile="ELREVIA V3.5 SP2 Patch4"
        //     --installed
        //     "%1"
        // If the user starts MCS the second time this registry will contain two profiles. In this case we try
        // to get the profile which was used to build MachineControlStudio.exe. Therefore the product version
        // from MachineControlStudio.exe will be taken.
        // Otherwise we take the last started profile.
        private static string GetInstalledProfile()
        {
            string installedProfile = string.Empty;
            try
            {
                // Get command line of MCS
                var commandLine = (string) Registry.ClassesRoot.OpenSubKey(@"projectFile\shell\open\command", false)?.GetValue(null);
                // Extract profile options of command line
                List<string> profileStrings =  new List<string>();
                if (!string.IsNullOrEmpty(commandLine))
                {
                    string[] optionParts = commandLine.Split('-');
                    foreach (string optionPart in optionParts)
                    {
                        // The match is case-insensitive and uses only the prefix, so any option
                        // whose name begins with "profile" (such as referenceProfile after
                        // lowercasing? no, that starts with "reference") is also collected.
                        if (optionPart.ToLowerInvariant().StartsWith(CmdlineOptionProfile))
                        {
                            // Each fragment after splitting on '-' looks like profile="...".
                            // Skipping 9 characters drops the option name, '=' and the opening
                            // quote, and dropping 10 also removes the trailing space, leaving the
                            // closing quote in place. Example: profile="ABC"␠ has length 15 and
                            // gives ABC".
                            profileStrings.Add(optionPart.Substring(9, optionPart.Length - 10));
                        }
                    }
                }
                // Take installed profile if only one profile is in registry
                if (profileStrings.Count == 1)
                {
                    installedProfile = profileStrings[0].Substring(0,
                        profileStrings[0].IndexOf('"') >= 0 ? profileStrings[0].IndexOf('"') : profileStrings[0].Length);
                }
                // Take the correct profile of the installed profiles
                // under consideration of possibly second, not installed, profile which was started before
                else if (profileStrings.Count > 1)
                {
                    bool profileFound = false;
                    // first check if profile entries have the correct MCS profiles
                    if (profileStrings.Count == 2)
                    {
                        // This applies only with exactly two entries. If at least one of them does
                        // not start with the product prefix, the first one that does is taken, cut
                        // at its closing quote.
                        if (!profileStrings[0].ToLowerInvariant().StartsWith(MCSProfileRef) ||
                            !profileStrings[1].ToLowerInvariant().StartsWith(MCSProfileRef))
                        {
                            // This is reached when the two entries are not both product profiles.
                            // If neither matches, profileFound stays false and the version match
                            // below decides.
                            if (profileStrings.Exists(x => x.ToLowerInvariant().StartsWith(MCSProfileRef)))
                            {
                                var profileString = profileStrings.Find(x => x.ToLowerInvariant().StartsWith(MCSProfileRef));
                                installedProfile = profileString?.Substring(0,
                                    profileString.IndexOf('"') >= 0 ? profileString.IndexOf('"') : profileString.Length);
                                profileFound = true;
                            }
                        }
                    }
                    // If multiple profiles are installed then take profile with correct MCS product version
                    string assemblyVersion = Application.ProductVersion;
                    if (!profileFound && !string.IsNullOrEmpty(assemblyVersion))
                    {
                        // ProductVersion must have at least three dot-separated parts. The ??
                        // fallbacks never apply, because Split never yields null elements, so a
                        // shorter version throws here and lands in the catch below, leaving the
                        // profile empty.
                        var splittedVersionString = assemblyVersion.Split('.');
                        // First three parts of version is MCS version
                        var profileVersionString = splittedVersionString[0] + "." + (splittedVersionString[1] ?? "0") +
                                                   "." + (splittedVersionString[2] ?? "0");
                        foreach (var profile in profileStrings)
                        {
                            // Extract MCS profile version string
                            if (profile.ToLowerInvariant().Contains(MCSProfileRef))
                            {
                                // The version is read from the first uppercase 'V' in the profile
                                // text up to the closing quote. Example: a profile ending in
                                // V1.4.1" yields "1.4.1", which is compared with the first three
                                // parts of ProductVersion.
                                int startPositionVersion = profile.IndexOf('V');
                                int length = profile.IndexOf('"', startPositionVersion) - startPositionVersion - 1;
                                var mcsProfileString = profile.Substring(startPositionVersion + 1,
                                    length >= 0 ? length : profile.Length - startPositionVersion - 1);
                                if (Version.TryParse(mcsProfileString, out Version result) &&
                                    result?.CompareTo(new Version(profileVersionString)) == 0)
                                {
                                    installedProfile = profile.Substring(0,
                                        profile.IndexOf('"') >= 0 ? profile.IndexOf('"') : profile.Length);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // A profile read from the registry is kept only if the component manager lists it.
            // Otherwise the empty string is returned, which the UI path treats like "no profile"
            // and so shows the selection dialog.
            if (!string.IsNullOrEmpty(installedProfile) && !CheckProfileExsits(installedProfile))
                installedProfile = string.Empty;
            return installedProfile;
        }

        private static bool CheckProfileExsits(string profileString)
        {
            foreach (var pLstProfileName in ComponentManager.Singleton.ProfileList.GetProfiles())
            {
                if (profileString == pLstProfileName)
                    return true;
            }

            return false;
        }

        private static void ReportError(string stErrorMessage)
        {
            SystemInstances.MessageService.Error(stErrorMessage, "ElreViaReportError");
        }

        private void Run()
        {
            if (System.Windows.Application.Current == null)
            {
                // The WPF Application has to exist before any WPF resources are used.
                // OnExplicitShutdown stops it from shutting down when a WPF window closes, because
                // the Windows Forms loop owns the lifetime.
                System.Windows.Application application = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
                if (System.Windows.Application.Current != null)
                {
                    System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary { Source = new Uri("MergedResources.xaml", UriKind.Relative) });
                }
            }

            
            // CreateCommandLineInfoCache already removed the first parameter, therefore we use
            // a simple string arg here rather than CommandLine
            string args = CommandLineWithoutExeName;

            _autoSaveCrashReport = ContainsSwitch(args, CMDLINE_OPTION_AUTOSAVECRASHREPORT);
            _stAdditionalFolder = GetOptionValue(args, CMDLINE_OPTION_ADDITIONALFOLDER);

            // Check if command has one parameter and is --noUI
            // this is necessary to pass this information to the solver service
            // and to trigger the start of the ELREVIA application in either UI or NoUI mode
            bool bNoUi = ContainsSwitch(args, CmdlineOptionNoui);

            // Skip the whole UI stuff if the installation is corrupted (e.g. due to an update progress)
            string projectFolder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // A marker file named "Corrupted" in the exe folder or in the additional root folder
            // stops startup before any plugin is loaded. The "<Essentials>" value is excluded from
            // the path check.
            if (System.IO.File.Exists(Path.Combine(projectFolder, "Corrupted")) ||
                (!string.IsNullOrEmpty(_stAdditionalFolder) && _stAdditionalFolder != "<Essentials>" && System.IO.File.Exists(Path.Combine(_stAdditionalFolder, "Corrupted"))))
            {
                if (bNoUi)
                {
                    Console.WriteLine(FenveZa.MachineControlStudio.Properties.Resources.InstallationCorruptedMessage);
                }
                else
                {
                    MessageBox.Show(FenveZa.MachineControlStudio.Properties.Resources.InstallationCorruptedMessage, FenveZa.MachineControlStudio.Properties.Resources.InstallationCorruptedCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return;
            }

            bool checkPendingDeferredInstallations = true;
            // Deferred add-on installs are attempted only when no other process started from this
            // exe folder is running, so files in use are not replaced.
            bool processesRunning  = CheckForRunningProcesses();

            // don't install anything if processes are running
            if (!processesRunning)
            {
                // needed to display the right error messages
                checkPendingDeferredInstallations = MaybeCompleteDeferredInstallations(bNoUi);
            }

            #region Start up UI or Solver service
            // This must run after the deferred-install step, because that step may replace plugin
            // files that the component manager loads.
            Action code = () => Run2(bNoUi, checkPendingDeferredInstallations, processesRunning);
            code();
            #endregion
        }

        private void Run2(bool noUI, bool checkPendingDeferredInstallations, bool processesRunning)
        {
            CommandLine cmdLine = new CommandLine();
            
            // Initialize the View
            // Check whether to start up in UI or NoUI mode
            // use cmdLine here because the first parameter was not removed from the command line and holds the filename of this exe.
            if (noUI)
            {
                RunNoUI(cmdLine, checkPendingDeferredInstallations, processesRunning);
            }
            else
            {
                RunUI(cmdLine, checkPendingDeferredInstallations, processesRunning);
            }
        }

        private void RunNoUI(CommandLine cmdLine, bool checkPendingDeferredInstallations, bool processesRunning)
        {
            // Console handles are captured before AttachConsole or AllocConsole and restored
            // afterwards, so redirected streams from the parent remain in effect.
            InitializeConsoleHandles();

            // Check position of the --handle parameter (needed for handling of ParameterChannel coming from AFT)
            // Show error message and shut down when --handle param has wrong position
            string result = CmdLineHelper.CheckPositionOfHandleUrl(cmdLine);
            if (!String.IsNullOrEmpty(result))
            {
                Console.Error.WriteLine(string.Format(FenveZa.MachineControlStudio.Properties.Resources.Error, result));
                Environment.Exit(1);
            }

            // This handler takes over from the root handler registered in Main, which would write
            // Crash.Log and exit before it.
            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(OnUnhandledExceptionRoot);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledExceptionNoUI);

            InitializeComponentManager(cmdLine, true);

            if (checkPendingDeferredInstallations)
                ReportPendingDeferredInstallations(noUI: true, processesRunning: processesRunning);

			// Set culture which was overwritten by the installer of targets (otherwise e.g. whole ST information panel can be too small) #5096, #5104
            string culture = cmdLine.GetOptionValue(CmdlineOptionCulture);
            if (culture != null)
            {
                try
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    Environment.Exit(1);
                }
            }
            else if (!ComponentManager.Singleton.SameStartupCultureAsOS)
            {
                Thread.CurrentThread.CurrentUICulture = ComponentManager.Singleton.SpecificStartupCulture;
            }

            // try to get the profile from the command line
            string profile = cmdLine.GetOptionValue(CmdlineOptionProfile);

            // With --installed and no --profile, the registry profile is used. Note that
            // GetInstalledProfile returns the empty string rather than null, so the null check
            // below does not reject that case.
            if ((profile == null) && cmdLine.ContainsSwitch(CmdlineOptionInstalled))
            {
                // try to get the default profile from the window registry
                profile = GetInstalledProfile();
            }

            if (profile == null)
            {
                Console.Error.WriteLine(FenveZa.MachineControlStudio.Properties.Resources.PleaseSpecifyAProfile);
                Environment.Exit(1);
            }
            try
            {
                ComponentManager.Singleton.ActiveProfileName = profile;
            }
            catch
            {
                string msg = string.Format(FenveZa.MachineControlStudio.Properties.Resources.InvalidProfile, profile);
                Console.Error.WriteLine(msg);
                Environment.Exit(1);
            }


            ReportScritingEnvironment(true);
            // Passing null means no per-type progress callback is used, since there is no splash
            // screen in NoUI mode.
            ComponentManager.Singleton.CreateSystemInstances(null);

            try
            {
                // Set the dummy message service, so documentation/solver message appear at the console
                ((IEngine2)SystemInstances.Engine).SetMessageService(new ConsoleMessageService(!cmdLine.ContainsSwitch(CmdlineOptionTextprompts)));
                // Once this is subscribed, every engine message reaches the console through
                // OnMessageAdded.
                SystemInstances.MessageStorage.MessageAdded += new MessageEventHandler(OnMessageAdded);
                InitializeEngine();

                // Ctrl+C is turned into an exception so that it ends the process through the
                // unhandled-exception handler.
                Console.CancelKeyPress += new ConsoleCancelEventHandler(OnConsoleCancelKeyPress);
                try
                {
                    Console.TreatControlCAsInput = false;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                if (SystemInstances.LanguageModelMgr is ILanguageModelManager29 lmmNoUi)
                {
                    lmmNoUi.EnablePrecompileChecksInNoUIMode();
                }

                // Push msg about console ready for connect; allows AFT User1 to access IES
                ((IEngine7)SystemInstances.Engine).ReportConsoleReady();
            }
            catch (Exception exception)
            {
                // Do not use a MessageBox since the NoUI can also run as a service
                string stLoadErrorMessage = FenveZa.MachineControlStudio.Properties.Resources.FrameInstantiationFailed;
                Console.Error.WriteLine(stLoadErrorMessage,
                                        exception.Message);
                // Shutdown is also called again in the finally block before Exit takes effect.
                // Exit runs finally blocks only on the current thread in some cases, so both calls
                // can happen.
                SystemInstances.Engine.Shutdown();
                Environment.Exit(1);
            }
            finally
            {
                SystemInstances.Engine.Shutdown();
            }
        }

        private void RunUI(CommandLine cmdLine, bool checkPendingDeferredInstallations, bool processesRunning)
        {
            // Check position of the --handle parameter (needed for handling of ParameterChannel coming from AFT)
            // Show error message and shut down when --handle param has wrong position
            string result = CmdLineHelper.CheckPositionOfHandleUrl(cmdLine);
            if (!String.IsNullOrEmpty(result))
            {
                DisplayMessage.Error(result);
                return;
            }

            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(OnUnhandledExceptionRoot);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

            // This runs on a worker thread while the UI thread pumps messages, so the wait form
            // stays responsive.
            InitializeComponentManagerUI(cmdLine);

            if (checkPendingDeferredInstallations)
                ReportPendingDeferredInstallations(noUI: false, processesRunning: processesRunning);

            if (!SetStartupCultureUI(cmdLine))
                return;

            SetCanaryOptions(cmdLine.ContainsSwitch(CmdLineOptionCanaryMode));

            string profile = cmdLine.GetOptionValue(CmdlineOptionProfile);
            if (profile == null && cmdLine.ContainsSwitch(CmdlineOptionInstalled))
            {
                profile = GetInstalledProfile();
            }
            // An empty value is treated like a missing one here, so a registry profile that failed
            // validation leads to the selection dialog.
            if (string.IsNullOrEmpty(profile))
            {
                SelectProfileDialog dialog = new SelectProfileDialog();
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                profile = dialog.Profile;
            }

            Splasher.Show();
            // This must be unsubscribed once the splash screen closes. If startup fails in
            // between, the handler stays attached.
            ComponentManager.Singleton.PlugInCache.LicenseCheckProgressChanged += OnPlugInCacheLicenseCheckProgressChanged;
            try
            {
                ComponentManager.Singleton.ActiveProfileName = profile;
            }
            catch
            {
                DisplayMessage.Error(string.Format(FenveZa.MachineControlStudio.Properties.Resources.InvalidProfile, profile));
                return;
            }

            ReportScritingEnvironment(false);

            // This may restart the process with only the --profile argument and exit, so all other
            // command-line options are lost on that restart.
            SetupHighDpiAppCompat();

            ComponentManager.Singleton.CreateSystemInstances(OnCreateSystemInstances);
            #region create frame
            try
            {
                Form mainForm = null;
                try
                {
                    IEngine9 engine9 = InitializeEngine();
                    ForcedOptionsManager.ForceFenveZaOptions();
                    SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GuidFrame);

                    // LaunchPhase.Instantiation does not wait for the plugins with the lowest sort number that is -1000. 
                    // To prevent any problem by showing the MessageBox, it is delayed.
                    string startupMsg = "";
                    if (engine9 != null)
                    {
                        List<string> lstMessages = engine9.CommandLineManager.CreateCommandLineInfoCache();
                        if (lstMessages != null)
                        {

                            foreach (string m in lstMessages)
                            {
                                startupMsg += m + "\n";
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(startupMsg))
                    {
                        // The messages are shown through the primary thread after instantiation,
                        // because plugins at the lowest sort order may still be starting.
                        SystemInstances.Engine.InvokeInPrimaryThread(new ReportErrorDelegate(ReportError), new object[] { startupMsg }, true);
                    }

                    // close early to have all form creations during splash screen display ended
                    Splasher.Close();

                    ComponentManager.Singleton.PlugInCache.LicenseCheckProgressChanged -= OnPlugInCacheLicenseCheckProgressChanged;

                    mainForm = SystemInstances.Engine.Frame.Form;
                    // The first StatusStrip among the top-level controls of the main form is
                    // published as the status bar. It stays unset if there is none.
                    for (int i = 0; i < mainForm.Controls.Count; i++)
                    {
                        if (mainForm.Controls[i] is StatusStrip)
                        {
                            APEnvironment.StatusBar = mainForm.Controls[i];
                            break;
                        }
                    }

                    mainForm.Activate();
                    mainForm.Focus();
                    mainForm.BringToFront();
                }
                catch (Exception e)
                {
                    DisplayMessage.Error(string.Format(FenveZa.MachineControlStudio.Properties.Resources.FrameInstantiationFailed, e.Message));
                    SystemInstances.Engine.Shutdown();
                    return;
                }
                if (mainForm != null)
                    Application.Run(mainForm);
            }
            finally
            {
                SystemInstances.Engine.Shutdown();
            }
            #endregion
        }

        private void SetCanaryOptions(bool canaryMode)
        {
            APEnvironment.InCanaryMode = canaryMode;
        }

        private void InitializeComponentManager(CommandLine cmdLine, bool bNoUi = false)
        {
            // The shadow-copy setting and the additional root folder must be set before
            // ComponentManager5 is constructed, since construction creates the singleton.
            ComponentManager.SetSetShadowCopyFiles(_bUseShadowCopy);
            if (!string.IsNullOrEmpty(_stAdditionalFolder))
                ComponentManager.SetAdditionalRootFolder(_stAdditionalFolder);

            new ComponentManager5();

            bool bRestartNeeded;

            ILicensingInitializationReporter licenseReporter;
            if (cmdLine.ContainsSwitch(CmdlineOptionSkipunlicensedplugins))
            {
                licenseReporter = new Reporters.SkipUnlicensedPluginsLicensingInitializationReporter();
            }
            else if (bNoUi)
            {
                licenseReporter = new Reporters.NoUiLicensingInitializationReporter();
            }
            else
            {
                licenseReporter = new Reporters.LicensingInitializationReporter();
            }

            ComponentManager.Singleton.InitializePlugInCache(null, licenseReporter, out bRestartNeeded);

            // When the plugin cache needs a restart, the command line is rebuilt from the parsed
            // options, switches and subjects, a new process is started, and this one exits. Option
            // values are re-quoted, so values that contain quotes are not preserved.
            if (bRestartNeeded)
            {
                StringBuilder args = new StringBuilder();
                try
                {
                    if (cmdLine.Options != null)
                    {
                        foreach (string option in cmdLine.Options)
                        {
                            // Each option becomes --name="value". Example: profile=X gives
                            // --profile="X".
                            args.AppendFormat(" --{0}=\"{1}\"", option, cmdLine.GetOptionValue(option));
                        }
                    }
                    if (cmdLine.Switches != null)
                    {
                        foreach (string @switch in cmdLine.Switches)
                        {
                            args.AppendFormat(" --{0}", @switch);
                        }
                    }
                    if (cmdLine.Subjects != null)
                    {
                        foreach (string subject in cmdLine.Subjects)
                        {
                            args.AppendFormat(" \"{0}\"", subject);
                        }
                    }
                }
                catch (Exception exx)
                {
                    if (bNoUi)
                        Console.WriteLine(exx.Message);
                }

                Process.Start(Application.ExecutablePath, args.ToString());
                Environment.Exit(0);
            }
        }

        // Check if MCS shall be started with script execution and show error message because MCS looks to be not
        // install properly when no script engine plugin exists.
        private void ReportScritingEnvironment(bool noUI)
        {
            bool bExecuteScript = new CommandLine().Options
                .Any(o => string.Equals(o, "runscript", StringComparison.OrdinalIgnoreCase ));
            bool bHasScriptEngine = ComponentManager.Singleton.PlugInCache.GetTypes(SCRIPT_ENGINE_ITF, null).Any();
            if (bExecuteScript && !bHasScriptEngine)
            {
                string sOut = FenveZa.MachineControlStudio.Properties.Resources.NoScriptEngine;
                if (noUI)
                    Console.Error.WriteLine(sOut);
                else
                    DisplayMessage.Error(sOut);
            }
        }

		private bool ContainsSwitch(string args, string stSwitch)
		{
            stSwitch = stSwitch.ToLower();
		    // Only the "--" form compares case-insensitively. The "-" and "/" forms compare
		    // against the lowercased switch name, so mixed-case input matches only with "--". The
		    // match is a substring test, so a longer switch with the same prefix also matches.
		    return args.ToLower().Contains("--" + stSwitch) || args.Contains("-" + stSwitch) || args.Contains("/" + stSwitch);
		}

		private string GetOptionValue(string args, string stOption)
		{
			string stPrefix = null;

			// The "--" form must be checked first, because "-" + option is a substring of it.
			if(args.Contains("--" + stOption))
				stPrefix = "--" + stOption;
			else if(args.Contains("-" + stOption))
				stPrefix = "-" + stOption;
			else if(args.Contains("/" + stOption))
				stPrefix = "/" + stOption;
            
            if(stPrefix == null)
                return null;

			
			if(!string.IsNullOrEmpty(args))
			{
				int nIdx;

				nIdx = args.IndexOf(stPrefix) + stPrefix.Length;
			
				char[] seperater;
				string stValues;
				// The value is assumed to follow one separator character (such as '=' or a space).
				// If a quote comes next, the value runs to the next quote; otherwise it runs to
				// the next space. Example: --additionalfolder="C:\x y" gives C:\x y. An option at
				// the very end of the string throws, because ElementAt reads past it.
				if (args.ElementAt(nIdx + 1) == '\"')
				{
					stValues = args.Substring(nIdx + 2);
					seperater = new char[]{'\"'};
				}
				else 
				{
					stValues = args.Substring(nIdx + 1);
					seperater = new char[]{' '};
				}

				// A one-character unquoted value at the end is returned only through the
				// last-index branch. An empty remainder skips the loop and returns null.
				for (int i = 0; i < stValues.Length; i++)
				{
					if (seperater.Contains(stValues.ElementAt(i)))
					{
						return stValues.Substring(0, i);
					}
					else if (i == stValues.Length - 1)
					{
						return stValues;
					}
				}
			}
			return null;
		}

        // Reading type description files takes about 4 seconds on a fast machine
        // so we use a splash screen
        private void InitializeComponentManagerUI(CommandLine cmdLine)
        {
            PleaseWaitForm Splash = null;

            try
            {
                Splash = new PleaseWaitForm();
                Splash.Show();
                // The component manager is initialized off the UI thread. WaitMessage blocks until
                // input arrives (the wait form's 125 ms animation timer at the latest), and DoEvents
                // keeps the wait form painting until the thread ends.
                var thread = new Thread(delegate ()
                {
                    InitializeComponentManager(cmdLine);
                });
                thread.Name = "Initialize Component Manager";
                thread.Start();
                while (thread.IsAlive)
                {
                    User32.WaitMessage();
                    Application.DoEvents();
                }
            }
            finally
            {
                if (Splash != null)
                    Splash.Close();
            }
        }

        // setup language used for resources
        private bool SetStartupCultureUI(CommandLine cmdLine)
        {
            string culture = cmdLine.GetOptionValue(CmdlineOptionCulture);
            if (culture != null)
            {
                try
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                    // The default culture is set as well, so that threads created later inherit
                    // the chosen UI culture. Only an explicit --culture also sets CultureOverride.
                    CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    ComponentManager.Singleton.CultureOverride = Thread.CurrentThread.CurrentUICulture;
                }
                catch (Exception e)
                {
                    DisplayMessage.Error(e.Message);
                    return false;
                }
            }
            else if (!ComponentManager.Singleton.SameStartupCultureAsOS)
            {
                Thread.CurrentThread.CurrentUICulture = ComponentManager.Singleton.SpecificStartupCulture;
                CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            }

            return true;
        }

        private void SetupHighDpiAppCompat()
        {
            // check Windows version and enable Application compatibility
            bool WindowsAppCompatIssue;
            HighDpiAppCompatHelper.SetupAppCompat(out WindowsAppCompatIssue);
            if (WindowsAppCompatIssue)
            {
                CommandLine commandLine = new CommandLine();
                bool bNoUI = commandLine.Switches.Any(s => string.Equals(s, "noui", StringComparison.OrdinalIgnoreCase));
                bool bScript = commandLine.Options.Any(o => string.Equals(o, "runscript", StringComparison.OrdinalIgnoreCase));
                bool bCmdline = commandLine.Options.Any(o => string.Equals(o, "executecommand", StringComparison.OrdinalIgnoreCase));

                // in case of no UI, script or command line mode a restart will not be performed
                if (bNoUI || bScript || bCmdline)
                    return;

                try
                {
                    // create new process
                    Process.Start(new ProcessStartInfo(Assembly.GetExecutingAssembly().Location)
                    {
                        Arguments = string.Format("--profile=\"{0}\"", ComponentManager.Singleton.ActiveProfileName),
                        WindowStyle = ProcessWindowStyle.Normal
                    });
                    // end current process
                    Environment.Exit(0);
                }
                catch
                { }
            }
        }

        private void ReportPendingDeferredInstallations(bool noUI, bool processesRunning)
        {
            string pendingInstallsFolder = ComponentManager.Singleton.DeferredInstallFolder;
            // Installs count as pending only when the folder has subfolders and at least one
            // plugin dll or prepare_ marker file anywhere beneath it.
            if (Directory.Exists(pendingInstallsFolder)
                && Directory.GetDirectories(pendingInstallsFolder).Length > 0
                && (Directory.GetFiles(pendingInstallsFolder, "*.plugin.dll", SearchOption.AllDirectories).Length > 0 ||
                    Directory.GetFiles(pendingInstallsFolder, "prepare_*.plugin.dll.txt", SearchOption.AllDirectories).Length > 0))
            {
                if (noUI)
                {
                    if (processesRunning)
                        Console.WriteLine(FenveZa.MachineControlStudio.Properties.Resources.PendingDeferredInstallationsFoundWithProcessesRunning);
                    else
                        Console.WriteLine(FenveZa.MachineControlStudio.Properties.Resources.PendingDeferredInstallationsFound);
                }
                else
                {
                    if (processesRunning)
                        DisplayMessage.Information(FenveZa.MachineControlStudio.Properties.Resources.PendingDeferredInstallationsFoundWithProcessesRunning);
                    else
                        DisplayMessage.Information(FenveZa.MachineControlStudio.Properties.Resources.PendingDeferredInstallationsFound);
                }
            }
        }

        private bool MaybeCompleteDeferredInstallations(bool noUI)
        {
            bool hasAdmPrivilege = false;
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    string mcsDir = Path.GetDirectoryName(Application.ExecutablePath);
                    // IPMCLI.exe next to this exe is called with --cdi to complete deferred
                    // installs. callingProcessId passes this process's id so the tool can identify
                    // its caller.
                    string programPath = Path.Combine(mcsDir, "IPMCLI.exe");
                    string arguments;
                    if (!string.IsNullOrEmpty(_stAdditionalFolder))
                    {
                        arguments = string.Format("--af=\"{0}\" --cdi --callingProcessId=\"{1}\"",
                                                  _stAdditionalFolder,
                                                  Process.GetCurrentProcess().Id);
                    }
                    else
                    {
                        arguments = string.Format("--cdi --callingProcessId=\"{0}\"",
                                                  Process.GetCurrentProcess().Id);
                    }

                    ProcessStartInfo si = new ProcessStartInfo(programPath, arguments);
                    si.UseShellExecute = false;
                    si.CreateNoWindow = true;
                    si.RedirectStandardOutput = true;
                    si.RedirectStandardError = true;
                    PleaseWaitForm Splash = null;
                    try
                    {
                        // allow splash screen in UI mode
                        string DiTextBackup = "";
                        if (!noUI)
                        {
                            Splash = new PleaseWaitForm(true);
                            Splash.Show();
                            DiTextBackup = Splash._labelDI.Text;
                            Splash._labelDI.Text = Splash._label1.Text;
                        }

                        Process process = Process.Start(si);
                        StreamReader reader = process.StandardOutput;
                        string allOutput = "";
                        string readLine = "";
                        string filterFirstLine = "Processing deferred installations ";
                        // The output is read to its end before WaitForExit, so a full redirected
                        // pipe cannot block the child. Standard error is redirected but never
                        // read, so heavy error output could stall the child. In NoUI mode lines
                        // are drained but not collected, so the error report carries empty output.
                        while (!reader.EndOfStream)
                        {
                            readLine = reader.ReadLine();
                            if (!noUI)
                            {
                                // Progress lines starting with the filter text update the splash
                                // label. Only the other lines are collected for the failure
                                // message.
                                if (readLine.StartsWith(filterFirstLine))
                                    Splash._labelDI.Text = DiTextBackup + Environment.NewLine + readLine.Substring(filterFirstLine.Length);
                                else
                                    allOutput += readLine + Environment.NewLine;
                                Application.DoEvents();
                            }
                        }
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                        {
                            string caption = FenveZa.MachineControlStudio.Properties.Resources.CompleteDeferredInstallFailed;
                            if (noUI)
                            {
                                Console.Error.WriteLine(caption + Environment.NewLine + allOutput);
                            }
                            else
                            {
                                DialogResult result = MessageBox.Show(caption + Environment.NewLine +
                                                                      allOutput + Environment.NewLine +
                                                                      FenveZa.MachineControlStudio.Properties.Resources.ClearDeferred,
                                                                      "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (result == DialogResult.Yes)
                                {
                                    // When the user agrees, the tool is run again with only -cldi
                                    // to clear the pending installs. The af argument is not passed
                                    // on this second run.
                                    si.Arguments = "-cldi=\"true\"";
                                    Process.Start(si).WaitForExit();
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (Splash != null)
                            Splash.Close();
                    }
                    return false;
                }
                hasAdmPrivilege = true;
            }
            return hasAdmPrivilege;
        }

        /// <summary>
        /// Checks whether any MCS process (except this process) is running
        /// </summary>
        /// <returns>Returns true if there are any other processes already running</returns>
        private static bool CheckForRunningProcesses()
        {
            // get all EXE files in MCS start folder
            string[] exeFiles = Directory.GetFiles(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "*.exe");
            // check all processes in system
            foreach (Process process in Process.GetProcesses())
            {
                // MainModule property can throw an exception
                try
                {
                    // comparison of process name with all EXE filenames of MCS start folder
                    foreach (string exeFile in exeFiles)
                    {
                        // if process name is equal to any file name and id not equal to current process ==> another process is running
                        if (process.MainModule.FileName == exeFile && process.Id != Process.GetCurrentProcess().Id)
                        {
                            return true;
                        }
                    }
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // Access denied, so probably NOT ELREVIA
                }
                catch (InvalidOperationException)
                {
                    // Somehow the processSnapshot changed while we were collecting process properties
                }
            }

            return false;
        }

        private static string CommandLineWithoutExeName
        {
            get
            {
                string cmdLine = Environment.CommandLine;
                // if the exe file was not quoted, the first space indicates end of exe name and start of argument string
                // if the exe file was quoted, the next quote indicates end of exe name
                if (string.IsNullOrEmpty(cmdLine)) return string.Empty; // problem: string is empty
                int nFirstSpace = -1;
                // The exe name ends at the matching quote when quoted, otherwise at the first
                // space. An exe with no arguments yields the empty string.
                switch (cmdLine[0])
                {
                    case '"':
                        nFirstSpace = cmdLine.IndexOf('"', 1);
                        break;
                    case '\'':
                        nFirstSpace = cmdLine.IndexOf('\'', 1);
                        break;
                    default:
                        nFirstSpace = cmdLine.IndexOf(' ', 1);
                        break;
                }
                // check for invalid index
                if (nFirstSpace < 0 || nFirstSpace >= cmdLine.Length) return string.Empty;
                // When the name is quoted, the character after the closing quote is usually a
                // space, so the result keeps that leading space, which the switch checks tolerate.
                return cmdLine.Substring(nFirstSpace + 1);
            }
        }

        #region IPM-related methods

        private static void InitializeConsoleHandles()
        {
            // -10 is the standard input device. -11 is the standard output device. -12 is the standard error. (The noui elrevia_itf service dll uses stdin after stout/stderr)
            _stdIn = Kernel32.GetStdHandle(StdHandleType.STD_INPUT_HANDLE);
            _stdOut = Kernel32.GetStdHandle(StdHandleType.STD_OUTPUT_HANDLE);
            _stdErr = Kernel32.GetStdHandle(StdHandleType.STD_ERROR_HANDLE);

            // ATTACH_PARENT_PROCESS (-1) causes the attachment of the console of the current process's parent process.
            if (!Kernel32.AttachConsole(-1))
            {
                // If attach failed we are run by a service => we need to create a console window
                Kernel32.AllocConsole();
            }

            if (!_stdIn.IsInvalid)
                Kernel32.SetStdHandle(StdHandleType.STD_INPUT_HANDLE, _stdIn);
            if (!_stdOut.IsInvalid)
                Kernel32.SetStdHandle(StdHandleType.STD_OUTPUT_HANDLE, _stdOut);
            if (!_stdErr.IsInvalid)
                Kernel32.SetStdHandle(StdHandleType.STD_ERROR_HANDLE, _stdErr);

         }


        private static IEngine9 InitializeEngine()
        {
            // Retrieve Engine-Interface
            IEngine9 engine9 = SystemInstances.Engine as IEngine9;

            if (engine9 != null)
            {
                List<ICommandLineSwitchDescription> lstSwitchDescription = new List<ICommandLineSwitchDescription>();
                lstSwitchDescription.Add(new ElreViaSwitchNoUI());
                lstSwitchDescription.Add(new ElreViaSwitchSkipUnlicensedPlugins());

                List<ICommandLineOptionDescription> lstOptionDescription = new List<ICommandLineOptionDescription>();
                lstOptionDescription.Add(new ElreViaOptionCulture());
                lstOptionDescription.Add(new ElreViaOptionProfile());

                // Initialize engine, which in turn evaluates (runs) all command line handlers
                engine9.Initialize(lstSwitchDescription, lstOptionDescription, null);
            }
            else
            {
                SystemInstances.Engine.Initialize();
            }
            return engine9;
        }

        #endregion

        #region Delegates

        private delegate void ReportErrorDelegate(string stError);

        #endregion

        #region Internal Methods

        private void OnCreateSystemInstances(PlugInName name, System.Guid typeGuid, int nCurrentType, int nTotalTypes)
        {
            string plugInName = string.Empty;
            if (name != null)
            {
                plugInName = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(name).Title;
            }

            Splasher.SetStatusInfo(ComponentManager.Singleton.ActiveProfileName, plugInName, nCurrentType, nTotalTypes);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Message print function
        /// </summary>
        /// <param name="category"></param>
        /// <param name="message"></param>
        private static void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            // Print all messages to console
            // Text messages of the script message category go to the standard output,
            // all other messages go to the standard error output

            string stMessage = message.Text;
            if (message is IMessage4 msg4 &&
                (msg4.Prefix != null || msg4.Number != null))
            {
                // The number is printed as unsigned. Example: a prefix of "C" and a number of 42
                // give "C42: text". A missing number prints 0.
                stMessage = string.Format("{0}{1}: {2}",
                                          msg4.Prefix ?? "",
                                          (uint)msg4.Number.GetValueOrDefault(),
                                          stMessage);
            }

            if (message.Severity == Severity.Text)
            {
                TypeGuidAttribute attr = TypeGuidAttribute.FromObject(category);
                // Only Text-severity messages from the script category go to stdout, unformatted.
                // Everything else goes to stderr with its category and severity.
                if (attr != null && GuidScriptmessagecategory.Equals(attr.Guid))
                {
                    Console.WriteLine(stMessage);
                    return;
                }
            }

            Console.Error.WriteLine("{0}: {1}: {2}", category.Text, message.Severity, stMessage);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ComponentManager.Singleton.NotifyUnhandledException(e);

            if (Debugger.IsAttached)
                Debugger.Break();

            BugReport report = new BugReport((Exception)e.ExceptionObject, ComponentManager.Singleton);

            // Tell user about crash and allow to cancel or process crash report
            // and to automatically restart or not restart
            CrashDialog crashDialog = new CrashDialog();
            crashDialog.SetBugReport(report);
            // The crash report is processed only on OK. Restart starts the exe without any of the
            // original arguments.
            if (crashDialog.ShowDialog() == DialogResult.OK)
            {
                if (crashDialog.Restart)
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo(Assembly.GetExecutingAssembly().Location)
                        {
                            WindowStyle = ProcessWindowStyle.Normal
                        });
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message, FenveZa.MachineControlStudio.Properties.Resources.ELREVIA_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }

                try
                {
                    report.Process();
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, FenveZa.MachineControlStudio.Properties.Resources.ELREVIA_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    
                }

                
            }

            report.Dispose();
            // The process always exits with code 1 after a UI crash, whether or not the report was
            // processed.
            Environment.Exit(1);
        }

        private void OnUnhandledExceptionNoUI(object sender, UnhandledExceptionEventArgs e)
        {
            // With --autoSaveCrashReport the report is processed without any dialog. Otherwise
            // only the component manager is notified.
            if (_autoSaveCrashReport)
            {
                using (BugReport report = new BugReport((Exception) e.ExceptionObject, ComponentManager.Singleton))
                {
                    report.Process();
                }
            }
            else
            {
                ComponentManager.Singleton.NotifyUnhandledException(e);
            }
            Environment.Exit(1);
        }

        private const string CrashLogFileName = "Crash.Log";

        private static void OnUnhandledExceptionRoot(object sender, UnhandledExceptionEventArgs e)
        {
            // The file is created relative to the current directory, not the exe folder. Main
            // deletes the same relative path at startup.
            using (StreamWriter crashLog = File.CreateText(CrashLogFileName))
            {
                crashLog.WriteLine(e.ToString());
                crashLog.WriteLine(e.ExceptionObject.ToString());
                if (e.ExceptionObject is Exception)
                {
                    Exception exception = e.ExceptionObject as Exception;
                    crashLog.WriteLine(exception.Message);
                    crashLog.WriteLine();
                    crashLog.WriteLine(exception.StackTrace);
                    crashLog.WriteLine();
                    crashLog.WriteLine(exception.InnerException);
                }
            }
            Environment.Exit(1);
        }

        private static void OnConsoleCancelKeyPress(object sender, ConsoleCancelEventArgs e)
        {
            Console.Error.WriteLine("User pressed CTRC-C, shutting down...");
            
            // Usually the user wants to terminate the execution if pressing Control-C independently of the 
            // CancelKeyPress event status (Cancel = false by default)

            // need an exception which is not catched by appication to leave the app
            throw new Exception("User pressed CTRC-C");
        }

        private void OnPlugInCacheLicenseCheckProgressChanged(object sender, LicenseProgressEventArgs e)
        {
            Splasher.SetStatusInfo(FenveZa.MachineControlStudio.Properties.Resources.CheckingLicenses, e.ComponentName, e.CompletedJobs, e.TotalJobs);
        }

        #endregion

    }
}

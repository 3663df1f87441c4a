/*
 * Manages the elrevia: URL protocol registration in the Windows registry under HKEY_CLASSES_ROOT.
 * EnableUrlHandlerCommand writes the protocol key and its open command, while
 * DisableUrlHandlerCommand deletes the key. Both refuse to act without administrator rights. Each
 * command caches its enabled state after reading the registry once. UrlHandlerHelper's static
 * event is raised after either command changes the registry, and it clears that cache in every
 * instance so the next check reads the registry again.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.UIServices; // host namespace that nothing here uses (the stand-in has no type in it)
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Properties = ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    internal class UrlHandlerHelper
    {
        /// <summary>
        /// Default value written to the protocol key; DisableUrlHandlerCommand recognises its own
        /// registration by this exact string.
        /// </summary>
        internal static readonly string SUB_KEY_VALUE = "URL: ELREVIA Protocol (set by connector)";
        /// <summary>
        /// The event is shared by all command instances, and each command subscribes in its
        /// constructor to drop its cached state.
        /// </summary>
        internal static event EventHandler UrlHandlerChanged;

        internal static void RaiseUrlHandlerChanged()
        {
            // Raised with no sender or arguments because handlers only need the notification.
            UrlHandlerChanged?.Invoke(null, null);
        }

        /// <summary>
        /// Checks whether the current user has administrative rights.
        /// </summary>
        internal static bool IsUserAdmin()
        {
            // Setting this policy makes Thread.CurrentPrincipal a WindowsPrincipal for the current
            // Windows user, which the cast below relies on.
            Thread.GetDomain().SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            var principal = (WindowsPrincipal)Thread.CurrentPrincipal;
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }

    /// <summary>
    /// Registers the elrevia:-protocol handler so that ELREVIA can be called from HTML.
    /// </summary>
    [TypeGuid("{8806E7C0-6C96-494C-8D99-1F61499D3C5D}")]
    public class EnableUrlHandlerCommand : AbstractZALDETORCommand, IStandardCommand
    {
        #region IExtendedCommand

        public override Icon SmallIcon => null;

        public override string Name => Properties.Resources.EnableUrlHandlerCommandName;
        public string Description => Properties.Resources.EnableUrlHandlerCommandDescription;
        /// <summary>
        /// Cached registry result, valid only while _initialized is true.
        /// </summary>
        private bool _enabled;
        private bool _initialized = false;

        public EnableUrlHandlerCommand()
        {
            // Subscribing here means a registry change made by either command invalidates this
            // cache.
            UrlHandlerHelper.UrlHandlerChanged += UrlHandlerProperties_UrlHandlerChanged;
        }

        private void UrlHandlerProperties_UrlHandlerChanged(object sender, EventArgs e)
        {
            _initialized = false;
        }

        public bool Enabled
        {
            get
            {
                if (_initialized)
                {
                    return _enabled;
                }

                // Enabled only when no elrevia key exists at all, whatever created an existing
                // one.
                var handler = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("elrevia");
                if (handler == null)
                {
                    _enabled = true;
                }
                else
                {
                    _enabled = false;
                }

                _initialized = true;
                return _enabled;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return (!bContextMenu && Enabled);
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (!UrlHandlerHelper.IsUserAdmin())
            {
                APEnvironment.MessageService.Information(Properties.Resources.PromptNeedAdminAccess, "PromptNeedAdminAccess");
                return;
            }

            RegisterHandler();
            // Raising the event clears _initialized, so the next Enabled check reads the registry
            // again rather than trusting this value.
            _enabled = false;
            UrlHandlerHelper.RaiseUrlHandlerChanged();

            APEnvironment.MessageService.Information(Properties.Resources.PromptEnabledUrlHandler, "PromptEnabledUrlHandler");
        }

        private void RegisterHandler()
        {
            // Create an entry for the elrevia: URL protocol
            var elreviaKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("elrevia");
            // The default value marks the key as written here, and the empty 'URL Protocol' value
            // makes Windows treat elrevia: as a URL scheme.
            elreviaKey.SetValue(null, UrlHandlerHelper.SUB_KEY_VALUE);
            elreviaKey.SetValue("URL Protocol", "");

            // create icon entry for elrevia
            var iconSubkey = elreviaKey.CreateSubKey("DefaultIcon");
            // The icon is taken from resource index 1 of elrevia.exe.
            iconSubkey.SetValue(null, "elrevia.exe,1");

            // associate with ELREVIA command line
            var executablePath = Application.ExecutablePath;

            var profileName = APEnvironment.ProfileName;
            var shellSubkey = elreviaKey.CreateSubKey(@"shell\open\command");
            // The clicked URL is passed as %1 to the executable, which is started with the current
            // profile. For example: "C:\app\elrevia.exe" --profile="P"
            // --handleUrl="elrevia:...".
            shellSubkey.SetValue(null, $"\"{executablePath}\" --profile=\"{profileName}\" --handleUrl=\"%1\"");
        }

        #endregion
    }

    /// <summary>
    /// Unregisters the ELREVIA protocol handler.
    /// </summary>
    [TypeGuid("{9D803C94-1A32-4AFE-8435-415BCBC4A280}")]
    public class DisableUrlHandlerCommand : AbstractZALDETORCommand, IStandardCommand
    {
        #region IExtendedCommand
        public override Icon SmallIcon => null;

        public override string Name => Properties.Resources.DisableUrlHandlerCommandName;
        public string Description => Properties.Resources.DisableUrlHandlerCommandDescription;
        private bool _initialized = false;
        private bool _enabled;

        public DisableUrlHandlerCommand()
        {
            UrlHandlerHelper.UrlHandlerChanged += UrlHandlerProperties_UrlHandlerChanged;
        }

        private void UrlHandlerProperties_UrlHandlerChanged(object sender, EventArgs e)
        {
            _initialized = false;
        }

        public bool Enabled
        {
            get
            {
                if (_initialized)
                {
                    return _enabled;
                }

                var handler = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("elrevia");
                // Only a key whose default value equals SUB_KEY_VALUE counts as removable, so a
                // key with any other value leaves this command disabled.
                if (handler != null)
                {
                    if (handler.GetValue(null) as string == UrlHandlerHelper.SUB_KEY_VALUE)
                    {
                        _enabled = true;
                        return true;
                    }
                    else
                    {
                        _enabled = false;
                    }
                }
                else
                {
                    _enabled = false;
                }

                _initialized = true;
                return _enabled;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return (!bContextMenu && Enabled);
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // As with registration, removal is refused without administrator rights.
            if (!UrlHandlerHelper.IsUserAdmin())
            {
                APEnvironment.MessageService.Information(Properties.Resources.PromptNeedAdminAccess, "PromptNeedAdminAccess");
                return;
            }

            // The whole tree, including the DefaultIcon and shell entries, is removed, and the
            // false argument avoids an exception when the key is already gone.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("elrevia", false);
            _enabled = false;
            // The event resets the cache in both commands, so Enable is offered again at its next
            // check.
            UrlHandlerHelper.RaiseUrlHandlerChanged();

            APEnvironment.MessageService.Information(Properties.Resources.PromptDisabledUrlHandler, "PromptDisabledUrlHandler");
        }

        #endregion
    }
}

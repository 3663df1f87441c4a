/*
 * Toggle command for the option that assigns server boot applications on download. Checked reads
 * the same option that ExecuteBatch writes, so the check mark follows every change. The command is
 * always enabled, is hidden in context menus, and produces no batch arguments, so invoking it from
 * the UI inverts the current value.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands {
    [AssociatedOnlineHelpTopic("elrevia_automation_server.chm::/_casc_cmd_assign_server_applications_on_download.htm"),
     TypeGuid("{81818E3B-0E99-4840-BFA4-6DD3CC4C91AB}")]
    public class AssignServerBootAppsOnDownloadEnabledCommand : AbstractZALDETORCommand, IToggleCommand {
        public override Icon SmallIcon => null!;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) {
            return !bContextMenu;
        }

        /// <summary>
        /// With no argument the current option is inverted, so true becomes false. With one
        /// argument Boolean.Parse accepts "true" or "false" in any letter case, and any other text
        /// throws FormatException before the option is changed.
        /// </summary>
        public void ExecuteBatch(string[] arguments) {
            this.AssertExecuteBatchArguments(arguments, 0, 1);

            bool newValue;
            if (arguments.Length == 0) {
                newValue = !APEnvironment.OptionsHelper.AssignServerBootAppsOnDownload;
            } else {
                newValue = Boolean.Parse(arguments[0]);
            }

            APEnvironment.OptionsHelper.AssignServerBootAppsOnDownload = newValue;
        }

        public override string Name => Resources.AssignServerBootAppsOnDownloadEnabledCommandName;

        public string Description => Resources.AssignServerBootAppsOnDownloadEnabledCommandDescription;

        public string[] CreateBatchArguments() {
            return Array.Empty<string>();
        }

        public bool RadioCheck => false;

        public bool Checked => APEnvironment.OptionsHelper.AssignServerBootAppsOnDownload;
    }
}

/*
 * Opens the memory monitor view and optionally selects an application in it, both from the UI and
 * as a batch command. CreateBatchArguments records the primary project's active application as an
 * "ApplicationGuid=" argument; ExecuteBatch opens the view and selects that application when the
 * argument parses.
 */
namespace FenveZa.MachineControlStudio.ResourceMonitor
{
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.Components;
    using static _3S.ElreVia.Core.SystemInstances;
    using Common.Guids;
    using Properties;

    [TypeGuid("{E2E093D2-54B0-432F-B2C3-0F77BF75E676}")]
    public class ResourceMonitorCommand : IStandardCommand
    {
        /// <summary>
        /// Prefix written by CreateBatchArguments and stripped by ExecuteBatch before parsing the
        /// Guid.
        /// </summary>
        private const string ApplicationGuidArgs = "ApplicationGuid=";

        public string[] BatchCommand => new[] { "view", "showwprogramresourceview" };

        public Guid Category => CommandCategoryGuids.Mcs.FenveZaCommandCategory;

        public string Description => Resources.ResourceMonitorCommandDescription;

        public bool Enabled => true;

        public Icon LargeIcon => this.SmallIcon;

        public string Name => Resources.ResourceMonitorCommandName;

        public Icon SmallIcon => Resources.ram;

        public string ToolTipText => this.Description;

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            if (Engine.Projects.PrimaryProject == null)
            {
                // With no argument, ExecuteBatch opens the view and then returns at the length
                // check.
                return new string[0];
            }

            return new[] { $"{ApplicationGuidArgs}{Engine.Projects.PrimaryProject.ActiveApplication}" };
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The view opens before any argument check, so it stays open even when the arguments
            // are rejected.
            if (!(Engine.Frame.OpenView(ResourceMonitorViewFactory.Guid, null) is MemoryMonitorView resourceMonitorView))
            {
                return;
            }

            if (arguments.Length != 1)
            {
                return;
            }

            if (arguments[0].StartsWith(ApplicationGuidArgs))
            {
                // A prefixed but unparseable Guid is ignored silently.
                if (Guid.TryParse(arguments[0].Substring(ApplicationGuidArgs.Length), out var id))
                {
                    resourceMonitorView.SelectApplication(id);
                }

                return;
            }

            // Only a single argument lacking the prefix reaches this throw.
            throw new BatchWrongArgumentTypeException(arguments, 0, nameof(Guid));
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Hidden in context menus, shown elsewhere.
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }
    }
}

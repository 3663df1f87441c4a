/*
 * Finds the engine's clean-active-application command, caches it, and runs it as a forced batch
 * clean, either with no target argument or for a given application GUID. It also reports the
 * primary project's active application, falling back to Guid.Empty.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.DeviceSupport
{
    internal class BuildHelper
    {
        internal static ICommand CleanCommand
        {
            get
            {
                // A null lookup result is not cached, so the lookup repeats on later accesses
                // until it succeeds.
                return _cleanCommand ?? (_cleanCommand = SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.CleanActiveApplicationCommand));
            }
        }

        public static Guid ActiveApplicationGuid
        {
            get
            {
                try
                {
                    var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                    return primaryProject != null ? primaryProject.ActiveApplication : Guid.Empty;
                }
                catch
                {
                    // Any exception while reaching the engine or its projects gives Guid.Empty
                    // instead of propagating.
                    return Guid.Empty;
                }
            }
        }

        internal static void ExecuteCleanCommand()
        {
            if (CleanCommand == null) { return; }
            CleanCommand.ExecuteBatch(new[] { "--force" });
        }

        internal static void Clean(Guid guid)
        {
            // When the command cannot be found, cleaning does nothing.
            if (CleanCommand == null) { return; }
            // The GUID is formatted in its default hyphenated form.
            CleanCommand.ExecuteBatch(new[] { "--force", $"--applicationGuid={guid}" });
        }

        private static ICommand _cleanCommand;
    }
}

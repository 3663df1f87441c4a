using System;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// provides access to build code commands.
    /// </summary>
    internal class BuildHelper
    {
        /// <summary>
        /// the build command.
        /// </summary>
        private static ICommand _buildCommand;

        /// <summary>
        /// the clean command.
        /// </summary>
        private static ICommand _cleanCommand;

        /// <summary>
        /// the generate command.
        /// </summary>
        private static ICommand _generateCommand;
        
        /// <summary>
        /// the rebuild command.
        /// </summary>
        private static ICommand _rebuildCommand;

        /// <summary>
        /// Gets the build command.
        /// </summary>
        /// <value>The build command.</value>
        internal static ICommand BuildCommand => _buildCommand ?? (_buildCommand = _3S.ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.BuildActiveApplicationCommand));

        /// <summary>
        /// Gets the clean command.
        /// </summary>
        /// <value>The clean command.</value>
        internal static ICommand CleanCommand => _cleanCommand ?? (_cleanCommand = _3S.ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.CleanActiveApplicationCommand));

        /// <summary>
        /// Gets the generate command.
        /// </summary>
        /// <value>The generate command.</value>
        internal static ICommand GenerateCommand => _generateCommand ?? (_generateCommand = _3S.ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.GenerateCodeForActiveApplicationCommand));

        /// <summary>
        /// Gets the rebuild command.
        /// </summary>
        /// <value>The rebuild command.</value>
        internal static ICommand RebuildCommand => _rebuildCommand ?? (_rebuildCommand = _3S.ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.RebuildActiveApplicationCommand));

        /// <summary>
        /// Gets the active application guid.
        /// </summary>
        /// <value>The active application guid.</value>
        public static Guid ActiveApplicationGuid
        {
            get
            {
                // Any failure reading the primary project is reported as Guid.Empty, so callers
                // cannot tell "no project" from "lookup failed".
                try
                {
                    var pp = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
                    // Without a primary project there is no active application; Guid.Empty is the
                    // agreed "none" value.
                    return pp != null ? pp.ActiveApplication : Guid.Empty;
                }
                catch
                {
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Cleans all application.
        /// </summary>
        internal static void ExecuteCleanCommand()
        {
            // Without an application GUID the clean applies to the command's default scope; if the
            // command is not registered, nothing runs and no error is raised.
            CleanCommand?.ExecuteBatch(new[] { "--force" });
        }

        /// <summary>
        /// Cleans the specific application.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        internal static void Clean(Guid guid)
        {
            // The GUID is passed in its default "D" format, e.g.
            // --applicationGuid=3f2504e0-4f89-11d3-9a0c-0305e82c3301.
            CleanCommand?.ExecuteBatch(new[] { "--force", $"--applicationGuid={guid}" });
        }

        /// <summary>
        /// Full Generates the code.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        internal static void FullGenerateCode(Guid guid)
        {
            // Clean runs first so that code generation cannot reuse results from earlier builds;
            // swapping the two steps would make the result depend on old build state.
            Clean(guid);
            // If GenerateCommand is null, the application is still cleaned and is left without
            // generated code.
            GenerateCommand?.ExecuteBatch(new[] { $"--applicationGuid={guid}" });
        }
    }
}

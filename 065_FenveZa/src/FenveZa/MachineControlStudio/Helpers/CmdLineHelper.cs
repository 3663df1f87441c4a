using System;
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Properties;

#nullable enable

namespace FenveZa.MachineControlStudio.Helpers
{
    /// <summary>
    /// Command line helpers for the handleUrl option.
    /// </summary>
    public static class CmdLineHelper
    {
        public const string CMDLINE_OPTION_HANDLE_URL = "handleUrl";

        /// <summary>
        ///   Checks that the '-handleUrl' option is the last command line argument.
        /// </summary>
        /// <param name="currentCmdLine">The current command line</param>
        /// <returns>
        ///   If the '-handleUrl' option is the last command line argument, and/or is not used 
        ///   at all on the command line, then null is returned. Otherwise an appropriate
        ///   error message is returned.
        /// </returns>
        public static string? CheckPositionOfHandleUrl(CommandLine currentCmdLine)
        {
            // The options passed to the runtime are actually the '-handleUrl' option and the URL string
            // that follows it. We need to check to see that only the URL string follows it and no other
            // options or subjects.
            if (currentCmdLine.GetOptionValue(CMDLINE_OPTION_HANDLE_URL) != null)
            {
                string commandLine = Environment.CommandLine;
                // Positions are found in the raw process command line; the first case-insensitive
                // match is used, so the option name appearing earlier inside another argument
                // moves this position.
                int handleUrlPos = commandLine.IndexOf(CMDLINE_OPTION_HANDLE_URL, StringComparison.OrdinalIgnoreCase);
                // Subjects, switches and options are each checked for any text found after
                // handleUrl.
                if (AnyAfterHandleUrl(commandLine, handleUrlPos, currentCmdLine.Subjects) ||
                    AnyAfterHandleUrl(commandLine, handleUrlPos, currentCmdLine.Switches) ||
                    AnyAfterHandleUrl(commandLine, handleUrlPos, currentCmdLine.Options))
                    return Resources.OptionHandleUrlCanOnlyBeTheLastCmdLineArgument;
            }

            return null;
        }

        /// <summary>
        /// True if any name's first case-insensitive occurrence in the command line lies after
        /// handleUrlPos; a null or empty list gives false.
        /// </summary>
        private static bool AnyAfterHandleUrl(string cmdLine, int handleUrlPos, string[]? argNames)
        {
            if (argNames is { Length: > 0 })
            {
                foreach (var argName in argNames)
                {
                    int argNamePos = cmdLine.IndexOf(argName, StringComparison.OrdinalIgnoreCase);
                    // A name not found gives -1 and never counts as following handleUrl.
                    if (argNamePos > handleUrlPos)
                        return true;
                }
            }

            return false;
        }
    }
}

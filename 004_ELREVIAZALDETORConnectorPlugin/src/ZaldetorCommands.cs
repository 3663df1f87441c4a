using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin
{
    /// <summary>
    /// Type guids of commands that the connector's services look for while another command runs.
    /// </summary>
    internal static class ZaldetorCommands
    {
        /// <summary>
        /// The command that downloads an application to replace the boot application the server
        /// assigned. No command of this version of the plug-in has it, so no running command is it.
        /// </summary>
        public static readonly Guid ZaldetorCmdAssignBootApplicationReplacement = new Guid("{5C2D7E1A-93B4-4F6E-8A0D-2B7C19E4F583}");
    }
}

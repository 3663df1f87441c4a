/*
 * Describes the "noUI" command line switch. It is a flag with no value, so it has no Check or
 * default; it is optional, unique and unaliased.
 */
using _3S.ElreVia.Core.Commands;
using FenveZa.MachineControlStudio.Properties;

#nullable enable

namespace FenveZa.MachineControlStudio.CommandLineOptions
{
    class ElreViaSwitchNoUI : ICommandLineSwitchDescription
    {
        public string AliasFor => string.Empty;
        public string CmdDescription => Resources.ElreViaSwitchNoUI_Description;
        public string CmdName => "noUI";
        public bool Mandatory => false;
        public bool Unique => true;
    }
}

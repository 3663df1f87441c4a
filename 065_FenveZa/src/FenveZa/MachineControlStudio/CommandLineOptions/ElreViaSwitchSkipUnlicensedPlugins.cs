/*
 * Describes the "skipunlicensedplugins" command line switch. It is a flag that takes no value, it
 * is optional and marked unique, and it has no alias.
 */
using _3S.ElreVia.Core.Commands;
using FenveZa.MachineControlStudio.Properties;

#nullable enable

namespace FenveZa.MachineControlStudio.CommandLineOptions
{
    class ElreViaSwitchSkipUnlicensedPlugins : ICommandLineSwitchDescription
    {
        public string AliasFor => string.Empty;
        public string CmdDescription => Resources.ElreViaSwitchsSkipUnlicensedPlugins_Description;
        public string CmdName => "skipunlicensedplugins";
        public bool Mandatory => false;
        public bool Unique => true;
    }
}

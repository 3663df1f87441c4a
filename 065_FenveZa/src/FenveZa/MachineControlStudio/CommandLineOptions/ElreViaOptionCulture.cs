/*
 * Describes the "culture" command line option for the ElreVia command parser: it is optional,
 * marked unique, and has no alias or default value.
 */
using _3S.ElreVia.Core.Commands;
using FenveZa.MachineControlStudio.Properties;

#nullable enable

namespace FenveZa.MachineControlStudio.CommandLineOptions
{
    class ElreViaOptionCulture : ICommandLineOptionDescription
    {
        /// <summary>
        /// Every value is accepted, because nothing is checked here.
        /// </summary>
        public void Check(string value) { }

        public string AliasFor => string.Empty;
        public string CmdDescription => Resources.ElreViaOptionCulture_Description;
        public string CmdName => "culture";
        public string DefaultValue => string.Empty;
        public bool Mandatory => false;
        public bool Unique => true;
    }
}

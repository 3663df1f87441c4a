// Stand-in for the host platform: checks the program's command line against the switches and
// options the engine was started with.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Checks each option and mandatory switch against the command line, returning one message per
    /// missing mandatory option or switch and per option value whose Check throws.
    /// </summary>
    public class CommandLineManager : ICommandLineManager
    {
        private readonly List<ICommandLineSwitchDescription> _switches;
        private readonly List<ICommandLineOptionDescription> _options;
        private readonly CommandLine _commandLine;

        public CommandLineManager(List<ICommandLineSwitchDescription> switches, List<ICommandLineOptionDescription> options, CommandLine commandLine)
        {
            _switches = switches ?? new List<ICommandLineSwitchDescription>();
            _options = options ?? new List<ICommandLineOptionDescription>();
            _commandLine = commandLine;
        }

        public List<string> CreateCommandLineInfoCache()
        {
            var messages = new List<string>();
            foreach (ICommandLineOptionDescription option in _options)
            {
                string value = _commandLine.GetOptionValue(option.CmdName);
                if (value == null)
                {
                    if (option.Mandatory)
                        messages.Add("Missing option --" + option.CmdName);
                    continue;
                }
                try
                {
                    option.Check(value);
                }
                catch (Exception e)
                {
                    messages.Add("--" + option.CmdName + ": " + e.Message);
                }
            }
            messages.AddRange(_switches.Where(s => s.Mandatory && !_commandLine.ContainsSwitch(s.CmdName)).Select(s => "Missing switch --" + s.CmdName));
            return messages;
        }

        public string GetOption(string stName) => _commandLine.GetOptionValue(stName);
    }
}

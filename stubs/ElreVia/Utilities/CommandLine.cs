// Stand-in for the host platform: the program's command line, split into options
// (--name=value), switches (--name) and subjects (anything else). Names compare case-insensitively.
using System;
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.Utilities
{
    public class CommandLine
    {
        private readonly Dictionary<string, string> _options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _switches = new List<string>();
        private readonly List<string> _subjects = new List<string>();

        public CommandLine()
            : this(Environment.GetCommandLineArgs().Skip(1).ToArray())
        {
        }

        public CommandLine(string[] args)
        {
            foreach (string arg in args)
            {
                string name = arg.StartsWith("--") ? arg.Substring(2) : arg.StartsWith("-") || arg.StartsWith("/") ? arg.Substring(1) : null;
                if (name == null || name.Length == 0)
                {
                    _subjects.Add(arg);
                    continue;
                }
                int eq = name.IndexOf('=');
                if (eq < 0)
                    _switches.Add(name);
                else
                    _options[name.Substring(0, eq)] = name.Substring(eq + 1).Trim('"');
            }
        }

        public string[] Options => _options.Keys.ToArray();

        public string[] Switches => _switches.ToArray();

        public string[] Subjects => _subjects.ToArray();

        /// <summary>The option's value, or null when the option is not given.</summary>
        public string GetOptionValue(string name) => _options.TryGetValue(name, out string value) ? value : null;

        public bool ContainsSwitch(string name) => _switches.Contains(name, StringComparer.OrdinalIgnoreCase);
    }
}

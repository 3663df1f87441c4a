// Stand-in for the host platform: checks the command line against the known switches and options.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Commands
{
    public interface ICommandLineManager
    {
        /// <summary>The problems found in the command line, one message each.</summary>
        List<string> CreateCommandLineInfoCache();

        /// <summary>The value of the command-line option (--name value), or null.</summary>
        string GetOption(string stName);
    }
}

// Stand-in for the host platform: one version of the Engine interface (start-up with the
// command-line descriptions of the program).
using System.Collections.Generic;
using _3S.ElreVia.Core.Commands;

namespace _3S.ElreVia.Core
{
    public interface IEngine9 : IEngine8
    {
        ICommandLineManager CommandLineManager { get; }

        /// <summary>Starts the engine; the switches and options are those the program knows besides the
        /// plug-ins' own; args, where given, stand for the program's command line.</summary>
        void Initialize(List<ICommandLineSwitchDescription> switches, List<ICommandLineOptionDescription> options, string[] args);
    }
}

// Stand-in for the host platform: the command manager of the engine.
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class CommandManager : ICommandManager12
    {
    }
}

// Stand-in for the host platform: a command with a name that tells what it acts on without its context (menus and key lists show it).
namespace _3S.ElreVia.Core.Commands
{
    public interface IHasContextlessName
    {
        string ContextlessName { get; }
    }
}

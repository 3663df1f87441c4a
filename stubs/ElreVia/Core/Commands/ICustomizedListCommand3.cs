// Stand-in for the host platform: replaces an existing list command (its subcommands).
namespace _3S.ElreVia.Core.Commands
{
    public interface ICustomizedListCommand3 : ICustomizedCommand
    {
        string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu, IListCommand originalCommand);

        string[] GetSubcommands(IListCommand originalCommand);

        System.Drawing.Icon[] GetSubcommandIcons(IListCommand2 originalCommand);

        int GetDefaultIndex(IListCommand4 originalCommand);
    }
}

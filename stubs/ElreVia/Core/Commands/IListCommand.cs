// Stand-in for the host platform: a command whose menu entry opens a list of subcommands; the host
// asks for the batch arguments of the subcommand chosen (by its index) and runs them.
namespace _3S.ElreVia.Core.Commands
{
    public interface IListCommand : ICommand
    {
        /// <summary>The names of the subcommands, in menu order.</summary>
        string[] Subcommands { get; }

        string[] CreateBatchArguments(int nIndex);
    }
}

// Stand-in for the host platform: a command shown in the standard menus.
namespace _3S.ElreVia.Core.Commands
{
    public interface IStandardCommand : ICommand
    {
        string[] CreateBatchArguments();
    }
}

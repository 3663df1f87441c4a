// Stand-in for the host platform: a command that makes its own batch arguments when it is invoked.
namespace _3S.ElreVia.Core.Commands
{
    public interface IStandardCommand : ICommand
    {
        string[] CreateBatchArguments();
    }
}

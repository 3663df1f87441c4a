// Stand-in for the host platform: one version of the StandardCommand interface.
namespace _3S.ElreVia.Core.Commands
{
    public interface IStandardCommand2 : IStandardCommand
    {
        string[] CreateBatchArguments(bool bInvokedByContextMenu);
    }
}

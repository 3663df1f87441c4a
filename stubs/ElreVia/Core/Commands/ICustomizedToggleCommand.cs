// Stand-in for the host platform: replaces an existing toggle command.
namespace _3S.ElreVia.Core.Commands
{
    public interface ICustomizedToggleCommand : ICustomizedCommand
    {
        bool GetRadioCheck(IToggleCommand originalCommand);

        bool GetChecked(IToggleCommand originalCommand);

        string[] CreateBatchArguments(bool bInvokedByContextMenu, IToggleCommand originalCommand);
    }
}

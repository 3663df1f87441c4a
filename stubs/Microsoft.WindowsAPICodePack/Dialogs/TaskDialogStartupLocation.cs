// Stand-in for the Windows API Code Pack: where a task dialog opens.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogStartupLocation
    {
        CenterScreen,
        CenterOwner,
    }
}

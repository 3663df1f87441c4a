// Stand-in for the Windows API Code Pack: the icon of a task dialog (the values Windows knows).
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogStandardIcon
    {
        None = 0,
        Warning = 65535,
        Error = 65534,
        Information = 65533,
        Shield = 65532,
    }
}

// Stand-in for the Windows API Code Pack: the task dialog. There is no Windows task dialog here:
// as the host stand-in's message service does, the dialog writes its texts to the error output,
// raises Opened and closes with its default button, the first of its standard buttons in the
// order Windows shows them (Ok, Yes, No, Retry, Cancel, Close); its footer check box keeps the
// state it was given.
using System;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class TaskDialog
    {
        private static readonly TaskDialogStandardButtons[] Order =
        {
            TaskDialogStandardButtons.Ok, TaskDialogStandardButtons.Yes, TaskDialogStandardButtons.No,
            TaskDialogStandardButtons.Retry, TaskDialogStandardButtons.Cancel, TaskDialogStandardButtons.Close,
        };

        public string Caption { get; set; }

        public string InstructionText { get; set; }

        public string Text { get; set; }

        public TaskDialogStandardButtons StandardButtons { get; set; }

        public TaskDialogStandardIcon Icon { get; set; }

        public TaskDialogStartupLocation StartupLocation { get; set; }

        public IntPtr OwnerWindowHandle { get; set; }

        public string FooterCheckBoxText { get; set; }

        public bool? FooterCheckBoxChecked { get; set; }

        public event EventHandler Opened;

        public TaskDialogResult Show()
        {
            Console.Error.WriteLine($"{Caption}: {InstructionText}{Environment.NewLine}{Text}");
            Opened?.Invoke(this, EventArgs.Empty);
            foreach (TaskDialogStandardButtons button in Order)
                if (StandardButtons.HasFlag(button))
                    return (TaskDialogResult)button;
            // A task dialog without standard buttons shows OK.
            return TaskDialogResult.Ok;
        }
    }
}

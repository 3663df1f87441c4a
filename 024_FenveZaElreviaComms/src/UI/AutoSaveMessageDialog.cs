/*
 * Supplies a fixed, suppressible Yes/No information prompt that asks whether to save parameters
 * before an onboard application download, which fully resets the drive. Every member returns a
 * constant and the class holds no state.
 */
using FenveZa.Elrevia.Customisation.MessageDialogs;
using _3S.ElreVia.Core.Components;

namespace FenveZa.ElreVia.Comms.UI
{
    [TypeGuid("{29C3D46B-A8E8-49B8-A706-4C9D53953FAA}")]
    public class AutoSaveMessageDialog : ISupressiblePromptMessageDialog
    {
        public AutoSaveMessageDialog()
        {
        }

        public MessageDialogStandardButtons Buttons
        {
            // Both flags are combined so the dialog shows a Yes and a No button.
            get { return MessageDialogStandardButtons.Yes | MessageDialogStandardButtons.No; }
        }

        public string Caption
        {
            get { return "Save parameters on download"; }
        }

        public string Group
        {
            get { return "Application Download"; }
        }

        public MessageDialogStandardIcon Icon
        {
            get { return MessageDialogStandardIcon.Information; }
        }

        public string Text
        {
            // The double newline puts a blank line between the warning and the question.
            get { return "Performing an onboard application download to the drive will cause a full reset. If parameters have not been saved values will be lost.\n\nWould you like to perform a save before the download starts?"; }
        }
    }
}

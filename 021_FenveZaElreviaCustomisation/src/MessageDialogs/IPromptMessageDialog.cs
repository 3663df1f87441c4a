namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// Separate from IMessageDialog, so a dialog implements both when it needs to choose buttons.
    /// </summary>
    public interface IPromptMessageDialog
    {
        /// <summary>
        /// The buttons to display in the dialog.
        /// </summary>
        MessageDialogStandardButtons Buttons { get; }
    }
}

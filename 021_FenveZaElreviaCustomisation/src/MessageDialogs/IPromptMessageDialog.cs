namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// A message dialog that chooses its buttons.
    /// </summary>
    public interface IPromptMessageDialog : IMessageDialog
    {
        /// <summary>
        /// The buttons to display in the dialog.
        /// </summary>
        MessageDialogStandardButtons Buttons { get; }
    }
}

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// Presents dialogs modally, so ShowDialog blocks the caller until the user answers.
    /// </summary>
    public interface IMessageDialogManager
    {
        /// <summary>
        /// Displays a modal dialog box.
        /// </summary>
        /// <param name="dialog">Message dialog.</param>
        /// <returns>A value that indicates which button was clicked by the user.</returns>
        MessageDialogResult ShowDialog(IMessageDialog dialog);
    }
}

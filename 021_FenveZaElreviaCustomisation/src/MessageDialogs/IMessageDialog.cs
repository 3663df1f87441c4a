namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// Content of a single message dialog; the buttons are given separately by
    /// IPromptMessageDialog, so a dialog without them carries no button set.
    /// </summary>
    public interface IMessageDialog
    {
        /// <summary>
        /// Dialog group.
        /// </summary>
        string Group { get; }

        /// <summary>
        /// Gets dialog caption.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Standard graphic icon
        /// </summary>
        MessageDialogStandardIcon Icon { get; }

        /// <summary>
        /// Dialog message
        /// </summary>
        string Text { get; }
    }
}

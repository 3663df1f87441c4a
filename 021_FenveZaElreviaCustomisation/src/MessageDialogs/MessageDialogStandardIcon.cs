namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// Standard Windows Platform API icons.
    /// </summary>
    public enum MessageDialogStandardIcon
    {
        /// <summary>
        /// Zero means no icon; every other value sits at the top of the 16-bit range.
        /// </summary>
        None = 0,

        /// <summary>
        /// The icon of a prompt to upgrade the project (016's update-all-devices prompt).
        /// </summary>
        Upgrade = 0xFFFB,

        /// <summary>
        /// Values run consecutively from 0xFFFC to 0xFFFF, so a new icon cannot be added above
        /// Warning without leaving the 16-bit range.
        /// </summary>
        Shield = 0xFFFC,
        Information = 0xFFFD,
        Error = 0xFFFE,
        Warning = 0xFFFF,

        /// <summary>
        /// A question that warns of a loss: the task dialog's shield on a red bar.
        /// </summary>
        QuestionError = 0xFFF9,

        /// <summary>
        /// The icon of a notice to the user (034's offset-renumbering notice).
        /// </summary>
        UserIcon = 0xFFFA,
    }
}

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// A prompt with buttons that the user may hide; a hidden prompt answers with the button stored
    /// for it.
    /// </summary>
    public interface ISupressiblePromptMessageDialog : ISupressibleMessageDialog, IPromptMessageDialog
    {
    }
}

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// A message dialog that the user may hide ("do not show again"); a hidden dialog answers with
    /// the answer stored for it.
    /// </summary>
    public interface ISupressibleMessageDialog : IMessageDialog
    {
    }
}

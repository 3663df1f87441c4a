namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    /// <summary>
    /// A message dialog that the user may choose not to see again; the dialog manager keeps that
    /// choice per dialog (its Group and type guid) and answers for it.
    /// </summary>
    public interface ISupressibleMessageDialog : IMessageDialog
    {
    }
}

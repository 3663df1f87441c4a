/*
 * Button results of a dialog; each value equals the matching bit in MessageDialogStandardButtons.
 */
namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    public enum MessageDialogResult
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32,
        CustomButtonClicked = 256,
    }
}

/*
 * Tells whether a button set names at most one button.
 */
namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    internal static class MessageDialogHelperMethods
    {
        public static bool IsSingleButton(MessageDialogStandardButtons buttons)
        {
            uint value = (uint)(int)buttons;

            if (value == 0)
            {
                return true;
            }

            // Zero counts as single; otherwise x & (x - 1) is zero only for powers of two up to
            // 32: 8 & 7 = 0, but 6 & 5 = 4.
            return value <= 32 && (value & (value - 1)) == 0;
        }
    }
}

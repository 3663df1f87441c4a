/*
 * Flag set of dialog buttons: each single button is one bit, and named combinations OR those bits
 * together.
 */
using System;

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    [Flags]
    public enum MessageDialogStandardButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32,
        YesNo = Yes | No,
        /// <summary>
        /// Yes | No | Cancel is 2 | 4 | 8 = 14.
        /// </summary>
        YesNoCancel = Yes | No | Cancel,
        // The pair the update-all-devices prompt (016) offers.
        OKCancel = Ok | Cancel,
    }
}

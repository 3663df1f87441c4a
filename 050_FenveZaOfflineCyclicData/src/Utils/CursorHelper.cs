/*
 * Sets and clears an application-wide mouse cursor override. While the override is set, the
 * pointer shows a hand over every element until it is cleared again.
 */
using System.Windows.Input;

namespace FenveZa.OfflineCyclicData.Utils
{
    internal class CursorHelper
    {
        public static Cursor DefaultOverCursor
        {
            get { return Cursors.Hand; }
        }

        internal static void SetCursorOverride()
        {
            Mouse.OverrideCursor = DefaultOverCursor;
        }

        internal static void ClearCursorOverride()
        {
            Mouse.OverrideCursor = null;
        }
    }
}

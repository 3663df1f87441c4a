namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    /// <summary>
    /// This static class provides simple definitions to extend the
    /// builtin string functions.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// This extension will check whether the associated string is purely
        /// ASCII or whether it contains some UTF-8 symbols.
        /// </summary>
        /// <param name="s">The string to be checked.</param>
        /// <returns>True if it is ASCII.</returns>
        public static bool IsAscii(this string s)
        {
            // Null and empty strings count as ASCII.
            if (string.IsNullOrEmpty(s))
            {
                return true;
            }

            foreach (var c in s)
            {
                // The char type is unsigned, so c < 0 is never true. Only values above 127 fail.
                if (c > 127 || c < 0)
                {
                    //Detected a char that is beyond the ASCII range
                    return false;
                }
            }

            return true;
        }
    }
}

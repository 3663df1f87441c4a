using System;
using System.Text.RegularExpressions;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    public static class StringExtensionMethods
    {
        /// <summary>
        /// Checks whether the given string contains double underscores.  Two
        /// adjacent underscores are reserved for system identifiers in IEC 61131-3 parlance.
        /// </summary>
        /// <param name="text">The text to be checked.</param>
        /// <returns>True if the text contains double underscores, false otherwise.</returns>
        public static bool ContainsDoubleUnderscore(this String text)
        {
            // A null text throws here.
            return text.Contains("__");
        }

        /// <summary>
        /// Removes any characters that are not 0-9.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>A string with no non-numeric characters.</returns>
        public static string RemoveNonNumericCharacters(this string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return String.Empty;
            }

            // Only the ASCII digits 0 to 9 are kept. For example, "a1b2" becomes "12".
            return Regex.Replace(text, "[^0-9]", "");
        }

        /// <summary>
        /// Checks whether the given string begins with a number.
        /// </summary>
        /// <param name="text">The text to check.</param>
        /// <returns>True if the sting begins with a number, false otherwise.</returns>
        public static bool StartsWithNumber(this String text)
        {
            // Char.IsNumber also accepts digits outside ASCII and other numeric characters, not
            // just 0 to 9. An empty string returns false, and null throws.
            return text.Length > 0 && Char.IsNumber(text[0]);
        }

        /// <summary>
        /// Checks whether the given string starts with a letter or underscore.
        /// </summary>
        /// <param name="text">The test to check.</param>
        /// <returns>True if the string starts with either a letter or an underscore, false otherwise.</returns>
        public static bool StartsWithLetterOrUnderscore(this String text)
        {
            // Char.IsLetter accepts letters from any script, not only ASCII letters.
            return text.Length > 0 && (Char.IsLetter(text[0]) || '_' == text[0]);
        }

        /// <summary>
        /// Checks whether a string is a hexadecimal string (i.e. representing its number in hex)
        /// </summary>
        /// <param name="text">the string to check</param>
        /// <returns>true if the number is hex</returns>
        public static bool IsHexString(this String text)
        {
            // IEC 61131-3 integer literals follow the form
            // 16#0ab89fc, i.e. base#value
            return text.ToLowerInvariant().StartsWith("0x")
                || text.StartsWith("16#");
        }
    }
}

// Stand-in for the host platform: helpers on text: where the word at a column starts and ends
// (a word is a run of letters, digits and underscores).
namespace _3S.ElreVia.Utilities
{
    public static class TextUtilities
    {
        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

        /// <summary>The index of the first character of the word that holds the column.</summary>
        public static int FindWordStart(string stText, int nColumn)
        {
            int i = System.Math.Min(nColumn, stText.Length);
            while (i > 0 && IsWordChar(stText[i - 1]))
                i--;
            return i;
        }

        /// <summary>The index after the last character of the word that holds the column.</summary>
        public static int FindWordEnd(string stText, int nColumn)
        {
            int i = System.Math.Max(0, System.Math.Min(nColumn, stText.Length));
            while (i < stText.Length && IsWordChar(stText[i]))
                i++;
            return i;
        }
    }
}

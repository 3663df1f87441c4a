// Stand-in for the host platform: finds and replaces a token in a text where it stands as a whole token
// (no letter, digit or underscore joined to it), as a word of structured text.
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6A1D3E52-94B7-4C0F-8E21-5B7C9F0A3D64}")]
    public class TokenBasedReplacer : ITokenBasedReplacer
    {
        public bool ContainsTokenInString(string stText, string stToken)
        {
            return !string.IsNullOrEmpty(stText) && !string.IsNullOrEmpty(stToken) && TokenPattern(stToken).IsMatch(stText);
        }

        public string ReplaceTokenInString(string stText, string stToken, string stReplacement)
        {
            if (string.IsNullOrEmpty(stText) || string.IsNullOrEmpty(stToken))
                return stText;
            return TokenPattern(stToken).Replace(stText, m => stReplacement);
        }

        private static Regex TokenPattern(string stToken)
        {
            // A side of the token that is itself a word character must not go on into a longer word.
            string before = IsWordChar(stToken[0]) ? @"(?<![A-Za-z0-9_])" : string.Empty;
            string after = IsWordChar(stToken[stToken.Length - 1]) ? @"(?![A-Za-z0-9_])" : string.Empty;
            return new Regex(before + Regex.Escape(stToken) + after);
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';
    }
}

// Stand-in for the host platform: escapes characters in texts as "%XX" (their code in hex), and back.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace _3S.ElreVia.Utilities
{
    public static class EscapeHelper
    {
        private static readonly char[] s_pathChars = Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' }).Distinct().ToArray();

        /// <summary>The text with the given characters (and the escape character '%') escaped.</summary>
        public static string Escape(string stText, char[] special)
        {
            var sb = new StringBuilder();
            foreach (char c in stText ?? string.Empty)
                sb.Append(c == '%' || Array.IndexOf(special, c) >= 0 ? "%" + ((int)c).ToString("X2", CultureInfo.InvariantCulture) : c.ToString());
            return sb.ToString();
        }

        /// <summary>The text with every character a file name cannot hold escaped.</summary>
        public static string EscapePathChars(string stText) => Escape(stText, s_pathChars);

        /// <summary>Every escaped character restored.</summary>
        public static string Unescape(string stText) =>
            Regex.Replace(stText ?? string.Empty, "%([0-9A-Fa-f]{2})", m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
    }
}

// Stand-in for the host platform: reads IEC literals, typed ("ULINT#5") or not, integers also in
// base 2, 8 or 16 ("16#6040"). An integer
// is returned as the .NET type of its IEC type (untyped: DINT, or LINT when it does not fit; a based one ULINT); a
// real as double (REAL: float). Surrounding blanks and NUL characters are ignored, and so is a
// closing quote after a literal (left over from a quoted address, "'%IW3'"). A TIME literal
// ("T#1m30s") gives its duration.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class ConverterFromIEC : IConverterFromIEC2
    {
        private static readonly Regex s_time = new Regex(@"^(?:T|TIME)#(?:(\d+(?:\.\d+)?)(d|h|ms|m|s|us|ns)_?)+$", RegexOptions.IgnoreCase);

        public TimeSpan GetDuration(string stLiteral)
        {
            Match match = s_time.Match((stLiteral ?? string.Empty).Trim());
            if (!match.Success)
                throw new FormatException("Not a TIME literal: " + stLiteral);
            double ms = 0;
            for (int i = 0; i < match.Groups[1].Captures.Count; i++)
            {
                double value = double.Parse(match.Groups[1].Captures[i].Value, CultureInfo.InvariantCulture);
                switch (match.Groups[2].Captures[i].Value.ToLowerInvariant())
                {
                    case "d": ms += value * 86400000; break;
                    case "h": ms += value * 3600000; break;
                    case "m": ms += value * 60000; break;
                    case "s": ms += value * 1000; break;
                    case "ms": ms += value; break;
                    case "us": ms += value / 1000; break;
                    default: ms += value / 1000000; break;
                }
            }
            return TimeSpan.FromMilliseconds(ms);
        }

        public void GetInteger(string stLiteral, out object value, out TypeClass typeClass)
        {
            string s = Split(stLiteral, out TypeClass? typed);
            var inv = CultureInfo.InvariantCulture;
            const NumberStyles ns = NumberStyles.AllowLeadingSign;
            int nBase = s.IndexOf('#');
            if (nBase > 0)
                s = Convert.ToUInt64(s.Substring(nBase + 1), int.Parse(s.Substring(0, nBase), inv)).ToString(inv);
            // An untyped based literal ("16#1F") is a bit string: unsigned, 64 bits.
            typeClass = typed ?? (nBase > 0 ? TypeClass.ULInt : long.TryParse(s, ns, inv, out long l) && l >= int.MinValue && l <= int.MaxValue ? TypeClass.DInt : TypeClass.LInt);
            switch (typeClass)
            {
                case TypeClass.SInt: value = sbyte.Parse(s, ns, inv); break;
                case TypeClass.Int: value = short.Parse(s, ns, inv); break;
                case TypeClass.DInt: value = int.Parse(s, ns, inv); break;
                case TypeClass.LInt: value = long.Parse(s, ns, inv); break;
                case TypeClass.USInt: value = byte.Parse(s, ns, inv); break;
                case TypeClass.UInt: value = ushort.Parse(s, ns, inv); break;
                case TypeClass.UDInt: value = uint.Parse(s, ns, inv); break;
                case TypeClass.ULInt: value = ulong.Parse(s, ns, inv); break;
                default: throw new FormatException("Not an integer literal: " + stLiteral);
            }
        }

        public void GetReal(string stLiteral, out object value, out TypeClass typeClass)
        {
            string s = Split(stLiteral, out TypeClass? typed);
            typeClass = typed ?? TypeClass.LReal;
            double d = double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (typeClass == TypeClass.Real)
                value = (float)d;
            else if (typeClass == TypeClass.LReal)
                value = d;
            else
                throw new FormatException("Not a real literal: " + stLiteral);
        }

        /// <summary>A typed literal as its type; an untyped real as the real type given (REAL or LREAL),
        /// an untyped integer as a number of no type (long, or ulong when it does not fit).</summary>
        public void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass, TypeClass realType)
        {
            string s = Split(stLiteral, out TypeClass? typed);
            if (typed == TypeClass.Real || typed == TypeClass.LReal || typed == null && s.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0)
            {
                GetReal(typed == null ? realType + "#" + s : stLiteral, out value, out typeClass);
                return;
            }
            if (typed != null)
            {
                GetInteger(stLiteral, out value, out typeClass);
                return;
            }
            GetInteger("LINT#" + s, out value, out typeClass);
            typeClass = TypeClass.Virtual;
        }

        public bool GetBoolean(string stLiteral)
        {
            string s = Split(stLiteral, out TypeClass? typed);
            if (typed != null && typed != TypeClass.Bool || !bool.TryParse(s, out bool value))
                throw new FormatException("Not a BOOL literal: " + stLiteral);
            return value;
        }

        /// <summary>The text of a WSTRING literal: in double quotes, $$, $", $' and $N/$L/$R/$T/$P
        /// escapes and $hhhh for a character; anything else throws FormatException.</summary>
        public string GetDoubleByteString(string stLiteral)
        {
            string text = (stLiteral ?? string.Empty).Trim();
            if (text.StartsWith("WSTRING#", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(8);
            if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"')
                throw new FormatException($"'{stLiteral}' is no WSTRING literal");
            var sb = new System.Text.StringBuilder();
            for (int i = 1; i < text.Length - 1; i++)
            {
                char c = text[i];
                if (c != '$')
                {
                    sb.Append(c);
                    continue;
                }
                char e = text[++i];
                switch (char.ToUpperInvariant(e))
                {
                    case 'N': case 'L': sb.Append('\n'); break;
                    case 'R': sb.Append('\r'); break;
                    case 'T': sb.Append('\t'); break;
                    case 'P': sb.Append('\f'); break;
                    case '$': case '"': case '\'': sb.Append(e); break;
                    default:
                        sb.Append((char)Convert.ToInt32(text.Substring(i, 4), 16));
                        i += 3;
                        break;
                }
            }
            return sb.ToString();
        }

        private static string Split(string stLiteral, out TypeClass? typed)
        {
            string s = (stLiteral ?? "").Trim('\0', ' ', '\t', '\r', '\n').Replace("_", "");
            if (!s.StartsWith("'"))
                s = s.TrimEnd('\'');
            typed = null;
            int hash = s.IndexOf('#');
            if (hash < 0 || char.IsDigit(s[0]))
                return s;
            if (!Enum.TryParse(s.Substring(0, hash), true, out TypeClass tc) || !char.IsLetter(s[0]))
                throw new FormatException("Unknown literal type: " + stLiteral);
            typed = tc;
            return s.Substring(hash + 1);
        }
    }
}

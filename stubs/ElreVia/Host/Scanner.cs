// Stand-in for the host platform: a plain IEC scanner: identifiers, numbers (also based literals,
// "16#FF"), typed literals ("LREAL#-2.5", "T#1s") and signs; the signs other than '.' are
// Operator.Other.
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class Scanner : IScanner
    {
        private static readonly Regex s_token = new Regex(@"\G\s*(?:(?<lit>[A-Za-z_]+#[+-]?[0-9A-Za-z_.#]+)|(?<id>[A-Za-z_][A-Za-z0-9_]*)|(?<num>[0-9][0-9A-Za-z_#.]*)|(?<op>:=|\.\.|\S))");

        public Scanner(string stText)
        {
            Text = stText ?? string.Empty;
        }

        internal string Text { get; private set; }

        /// <summary>Where the next token starts.</summary>
        internal int Position { get; set; }

        public bool AllowMultipleUnderlines { get; set; }

        public TokenType GetNext(out IToken token)
        {
            Match match = s_token.Match(Text, Position);
            if (!match.Success)
            {
                token = new Token(TokenType.Eof, string.Empty, Text.Length);
                Position = Text.Length;
                return TokenType.Eof;
            }
            TokenType type = match.Groups["lit"].Success ? TokenType.Literal : match.Groups["id"].Success ? TokenType.Identifier : match.Groups["num"].Success ? TokenType.Number : TokenType.Operator;
            string text = match.Groups["lit"].Success ? match.Groups["lit"].Value : match.Groups["id"].Success ? match.Groups["id"].Value : match.Groups["num"].Success ? match.Groups["num"].Value : match.Groups["op"].Value;
            token = new Token(type, text, Position);
            Position = match.Index + match.Length;
            return type;
        }

        public string GetIdentifier(IToken token) => ((Token)token).Text;

        public Operator GetOperator(IToken token) => ((Token)token).Text == "." ? Operator.Dot : Operator.Other;

        public void SetPosition(IToken token) => Position = ((Token)token).Start;

        /// <summary>Scans the text from its start.</summary>
        public void Initialize(string stText)
        {
            Text = stText ?? string.Empty;
            Position = 0;
        }

        /// <summary>The value of a real (or integer) literal token; a sign is part of the value, so no
        /// unary operator is left over. Throws FormatException for a token of no number.</summary>
        public void GetReal(IToken token, ref double dValue, ref Operator op, ref bool bUnary)
        {
            object value;
            TypeClass typeClass;
            new ConverterFromIEC().GetReal(((Token)token).Text, out value, out typeClass);
            dValue = System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            bUnary = false;
        }

        internal sealed class Token : IToken
        {
            public Token(TokenType type, string stText, int nStart)
            {
                Type = type;
                Text = stText;
                Start = nStart;
            }

            public TokenType Type { get; }

            public string Text { get; }

            public int Start { get; }
        }
    }
}

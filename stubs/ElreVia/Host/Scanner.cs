// Stand-in for the host platform: a plain IEC scanner: identifiers, numbers (also typed or based
// literals, "16#FF"), and signs; the signs other than '.' are Operator.Other.
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class Scanner : IScanner
    {
        private static readonly Regex s_token = new Regex(@"\G\s*(?:(?<id>[A-Za-z_][A-Za-z0-9_]*)|(?<num>[0-9][0-9A-Za-z_#.]*)|(?<op>:=|\.\.|\S))");

        public Scanner(string stText)
        {
            Text = stText ?? string.Empty;
        }

        internal string Text { get; }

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
            TokenType type = match.Groups["id"].Success ? TokenType.Identifier : match.Groups["num"].Success ? TokenType.Number : TokenType.Operator;
            string text = match.Groups["id"].Success ? match.Groups["id"].Value : match.Groups["num"].Success ? match.Groups["num"].Value : match.Groups["op"].Value;
            token = new Token(type, text, Position);
            Position = match.Index + match.Length;
            return type;
        }

        public string GetIdentifier(IToken token) => ((Token)token).Text;

        public Operator GetOperator(IToken token) => ((Token)token).Text == "." ? Operator.Dot : Operator.Other;

        public void SetPosition(IToken token) => Position = ((Token)token).Start;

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

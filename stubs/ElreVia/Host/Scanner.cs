// Stand-in for the host platform: a plain IEC scanner: identifiers, numbers (also based literals,
// "16#FF", and reals, "1.5E-3"), typed literals ("LREAL#-2.5", "T#1s") and strings ('a$'b') and signs;
// the signs other than '.' are Operator.Other.
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class Scanner : IScanner
    {
        private static readonly Regex s_token = new Regex(@"\G\s*(?:(?<lit>[A-Za-z_]+#[+-]?[0-9A-Za-z_.#]+|'(?:\$.|[^'$])*')|(?<id>[A-Za-z_][A-Za-z0-9_]*)|(?<num>[0-9][0-9_]*\.[0-9_]+[Ee][+-][0-9_]+|[0-9][0-9A-Za-z_#.]*)|(?<op>:=|\.\.|<>|<=|>=|\S))");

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

        private static readonly Regex s_directVariable = new Regex(@"\G\s*%(?<loc>[IQM])(?<size>[XBWDL]?)(?<num>\d+(?:\.\d+)*)(?<rest>\.?)", RegexOptions.IgnoreCase);

        public int Match(TokenType type, bool bConsume, out IToken token)
        {
            token = null;
            if (type == TokenType.DirectVariable)
            {
                Match match = s_directVariable.Match(Text, Position);
                if (!match.Success)
                    return 0;
                string text = match.Value.TrimStart();
                token = new Token(TokenType.DirectVariable, text, match.Index + match.Length - text.Length);
                if (bConsume)
                    Position = match.Index + match.Length;
                return text.Length;
            }
            int nStart = Position;
            TokenType next = GetNext(out IToken found);
            if (next != type || !bConsume)
                Position = nStart;
            if (next != type)
                return 0;
            token = found;
            return ((Token)found).Text.Length;
        }

        /// <summary>A missing size is a bit; an address that ends with a dot, or a bit address with one number, is incomplete.</summary>
        public void GetDirectVariable(IToken token, out DirectVariableLocation location, out DirectVariableSize size, out int[] components, out bool bIncomplete)
        {
            Match match = s_directVariable.Match(((Token)token).Text);
            string stLocation = match.Groups["loc"].Value.ToUpperInvariant();
            location = stLocation == "I" ? DirectVariableLocation.Input : stLocation == "Q" ? DirectVariableLocation.Output : DirectVariableLocation.Memory;
            switch (match.Groups["size"].Value.ToUpperInvariant())
            {
                case "B": size = DirectVariableSize.Byte; break;
                case "W": size = DirectVariableSize.Word; break;
                case "D": size = DirectVariableSize.DWord; break;
                case "L": size = DirectVariableSize.LWord; break;
                default: size = DirectVariableSize.Bit; break;
            }
            components = match.Groups["num"].Value.Split('.').Select(int.Parse).ToArray();
            bIncomplete = !match.Success || match.Groups["rest"].Length > 0 || (size == DirectVariableSize.Bit && components.Length < 2);
        }

        public string GetIdentifier(IToken token) => ((Token)token).Text;

        public string GetTokenText(IToken token) => ((Token)token).Text;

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
        /// <summary>Based literals ("16#FF", "2#1010") and decimal ones; a sign is part of the token here, so no unary operator is left over.</summary>
        public void GetInteger(IToken token, out ulong ulValue, out bool bHasSign, out Operator op, out bool bUndefinedBasis)
        {
            string stText = ((Token)token).Text.Replace("_", string.Empty);
            bHasSign = stText.StartsWith("-");
            stText = stText.TrimStart('+', '-');
            int nHash = stText.IndexOf('#');
            bUndefinedBasis = nHash < 0;
            ulValue = nHash < 0 ? ulong.Parse(stText, System.Globalization.CultureInfo.InvariantCulture) : System.Convert.ToUInt64(stText.Substring(nHash + 1), int.Parse(stText.Substring(0, nHash)));
            op = Operator.Other;
        }

        public void GetReal(IToken token, ref double dValue, ref Operator op, ref bool bUnary)
        {
            object value;
            TypeClass typeClass;
            new ConverterFromIEC().GetReal(((Token)token).Text, out value, out typeClass);
            dValue = System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            bUnary = false;
        }

        /// <summary>The keywords the stand-in knows, with their texts.</summary>
        private static readonly (Operator Op, string Text)[] s_keywords =
        {
            (Operator.Program, "PROGRAM"), (Operator.FunctionBlock, "FUNCTION_BLOCK"), (Operator.Function, "FUNCTION"), (Operator.Method, "METHOD"),
            (Operator.Var, "VAR"), (Operator.Var_Input, "VAR_INPUT"), (Operator.Var_Output, "VAR_OUTPUT"), (Operator.Var_InOut, "VAR_IN_OUT"),
            (Operator.GLOBAL_VAR, "VAR_GLOBAL"), (Operator.VAR_EXTERNAL, "VAR_EXTERNAL"), (Operator.Const, "CONSTANT"), (Operator.End_Var, "END_VAR"),
            (Operator.WHILE, "WHILE"), (Operator.EndWHILE, "END_WHILE"), (Operator.FOR, "FOR"), (Operator.EndFOR, "END_FOR"),
            (Operator.CASE, "CASE"), (Operator.CASEOF, "OF"), (Operator.ELSE, "ELSE"), (Operator.ENDCASE, "END_CASE"), (Operator.RET, "RETURN"),
            (Operator.And, "AND"), (Operator.Or, "OR"), (Operator.Xor, "XOR"), (Operator.Not, "NOT"), (Operator.Mod, "MOD"),
        };

        public Operator[] GetKeywords(IECLanguage language) => s_keywords.Select(k => k.Op).ToArray();

        public string GetOperatorText(Operator op) => s_keywords.FirstOrDefault(k => k.Op == op).Text ?? StPou.OperatorText(op);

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

// Stand-in for the host platform: a plain IEC parser for what the parts ask of it: a type
// declaration (its type class) and a variable access ("a.b[1].c") as an expression; the type of an
// expression is not known here.
using System;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class Parser : IParser2
    {
        private readonly Scanner _scanner;

        public Parser(Scanner scanner)
        {
            _scanner = scanner;
        }

        public ICompiledType ParseTypeDeclaration()
        {
            string text = _scanner.Text.Substring(_scanner.Position).Trim();
            _scanner.Position = _scanner.Text.Length;
            text = Regex.Replace(text, @"^[A-Za-z_][A-Za-z0-9_]*:(?!=)", "").Trim();
            if (text.Length == 0)
                return null;
            if (Regex.IsMatch(text, @"^ARRAY\s*\[", RegexOptions.IgnoreCase))
                return new CompiledType(TypeClass.Array);
            if (Regex.IsMatch(text, @"^W?STRING\s*(\(\s*\d+\s*\))?$", RegexOptions.IgnoreCase))
                return new CompiledType(text.StartsWith("W", StringComparison.OrdinalIgnoreCase) ? TypeClass.WString : TypeClass.String);
            if (!Regex.IsMatch(text, @"^[A-Za-z_][A-Za-z0-9_.]*$"))
                return null;
            return new CompiledType(Enum.TryParse(text, true, out TypeClass elementary) && elementary != TypeClass.Userdef && elementary != TypeClass.Array && elementary != TypeClass.Unknown
                ? elementary : TypeClass.Userdef);
        }

        public IExpression ParseExpression()
        {
            if (_scanner.GetNext(out IToken token) != TokenType.Identifier)
            {
                _scanner.SetPosition(token);
                return null;
            }
            while (true)
            {
                TokenType type = _scanner.GetNext(out token);
                string sign = ((Scanner.Token)token).Text;
                if (type == TokenType.Operator && sign == ".")
                {
                    if (_scanner.GetNext(out token) != TokenType.Identifier)
                        return null;
                }
                else if (type == TokenType.Operator && sign == "[")
                {
                    do
                    {
                        TokenType index = _scanner.GetNext(out token);
                        if (index != TokenType.Number && index != TokenType.Identifier)
                            return null;
                        _scanner.GetNext(out token);
                    }
                    while (((Scanner.Token)token).Text == ",");
                    if (((Scanner.Token)token).Text != "]")
                        return null;
                }
                else
                {
                    _scanner.SetPosition(token);
                    return new Expression();
                }
            }
        }

        private sealed class CompiledType : ICompiledType
        {
            public CompiledType(TypeClass typeClass)
            {
                Class = typeClass;
            }

            public TypeClass Class { get; }

            public ICompiledType DeRefType => null;

            public ICompiledType BaseType => null;

            public int Size(IScope scope) => new RiscCodeAdapter().GetTypeSize(Class);
        }

        /// <summary>A parsed access, not compiled: it has no value and takes no errors.</summary>
        private sealed class Expression : IExpression
        {
            public ICompiledType Type => null;

            public IDataLocation DataLocation(IScope scope) => null;

            public bool IsLiteral => false;

            public ILiteralValue Literal(IScope scope) => null;

            public int ScratchOffset => 0;

            public void AddError(string stError) => throw new NotSupportedException("The parser compiles nothing: " + stError);
        }
    }
}

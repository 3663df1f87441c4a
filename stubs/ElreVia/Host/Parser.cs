// Stand-in for the host platform: a plain IEC parser for what the parts ask of it: a type
// declaration (its type class) and a variable access ("a.b[1].c") as an expression (a component
// access where it ends in ".c", an index access where it ends in "]"); the type of an expression is
// not known here.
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

        public IExpression ParseOperand() => ParseExpression();

        public IExpression ParseExpression()
        {
            int start = _scanner.Position;
            if (_scanner.GetNext(out IToken token) != TokenType.Identifier)
            {
                _scanner.SetPosition(token);
                return null;
            }
            // Where the last component access (".b") starts (-1: the access ends otherwise).
            int lastDot = -1;
            while (true)
            {
                TokenType type = _scanner.GetNext(out token);
                string sign = ((Scanner.Token)token).Text;
                if (type == TokenType.Operator && sign == ".")
                {
                    lastDot = ((Scanner.Token)token).Start;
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
                    lastDot = -1;
                }
                else
                {
                    _scanner.SetPosition(token);
                    string text = _scanner.Text.Substring(start, _scanner.Position - start).Trim();
                    if (lastDot >= 0)
                    {
                        string left = _scanner.Text.Substring(start, lastDot - start);
                        return new CompoAccess(text, new Parser(new Scanner(left)).ParseExpression(), new Expression(text.Substring(text.LastIndexOf('.') + 1)));
                    }
                    return text.EndsWith("]") ? new IndexAccess(text) : new Expression(text);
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

        /// <summary>A component access ("a.b"): the access before the last dot and the component after it.</summary>
        private sealed class CompoAccess : Expression, ICompoAccessExpression
        {
            public CompoAccess(string stText, IExpression left, IExpression right) : base(stText)
            {
                Left = left;
                Right = right;
            }

            public IExpression Left { get; }

            public IExpression Right { get; }
        }

        /// <summary>An index access ("a[1]").</summary>
        private sealed class IndexAccess : Expression, IIndexAccessExpression
        {
            public IndexAccess(string stText) : base(stText)
            {
            }
        }

        /// <summary>A parsed access, not compiled: it has no value and takes no errors; its text is the access.</summary>
        private class Expression : IExpression
        {
            private readonly string _text;

            public Expression(string stText)
            {
                _text = stText;
            }

            public override string ToString() => _text;

            public ICompiledType Type => null;

            public IDataLocation DataLocation(IScope scope) => null;

            public bool IsLiteral => false;

            public ILiteralValue Literal(IScope scope) => null;

            public int ScratchOffset => 0;

            public IExprementPosition Position => null;

            public void AddError(string stError) => throw new NotSupportedException("The parser compiles nothing: " + stError);
        }
    }
}

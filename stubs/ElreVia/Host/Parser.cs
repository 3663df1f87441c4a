// Stand-in for the host platform: a plain IEC parser for what the parts ask of it: a type
// declaration (its type class) and an expression: an assignment ("a := b"), operators (OR, XOR, AND,
// comparisons, + -, * / MOD, NOT, parentheses, the functions ABS … TO_INT called as "MIN(a, b)"),
// literals (integer and real numbers, a minus sign before one being part of it, strings, TRUE and
// FALSE) as the language-model builder's nodes, and a variable access ("a.b[i + 1].c": a component
// access where it ends in ".c", an index access where it ends in "]"); an operand is one of these
// without a binary operator; an expression that more text follows parses to none. The type of an
// expression is not known here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class Parser : IParser2
    {
        /// <summary>The binary operators, weakest first, with the operator each sign is.</summary>
        private static readonly (string Sign, Operator Op)[][] s_levels =
        {
            new[] { ("OR", Operator.Or) }, new[] { ("XOR", Operator.Xor) }, new[] { ("AND", Operator.And) },
            new[] { ("=", Operator.Eq), ("<>", Operator.NotEq), ("<", Operator.Lt), (">", Operator.Gt), ("<=", Operator.Le), (">=", Operator.Ge) },
            new[] { ("+", Operator.Add), ("-", Operator.Sub) }, new[] { ("*", Operator.Mul), ("/", Operator.Div), ("MOD", Operator.Mod) },
        };

        /// <summary>The functions read as operators, by their IEC names.</summary>
        private static readonly Operator[] s_functions =
        {
            Operator.Abs, Operator.Min, Operator.Max, Operator.Limit, Operator.Sqrt, Operator.Ln, Operator.Log, Operator.Exp, Operator.Expt,
            Operator.Sin, Operator.Cos, Operator.Tan, Operator.Asin, Operator.Acos, Operator.Atan, Operator.Trunc, Operator.ToInt,
        };

        private static readonly LanguageModelBuilder s_builder = new LanguageModelBuilder();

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

        public IExpression ParseOperand() => Operand();

        /// <summary>An expression, or an assignment of one to another; null where the text is none or more text follows it.</summary>
        public IExpression ParseExpression()
        {
            IExpression expression = Binary(0);
            if (expression != null && Is(":="))
            {
                IExpression right = Binary(0);
                expression = right == null ? null : s_builder.CreateAssignmentExpression(null, expression, right);
            }
            return expression != null && _scanner.GetNext(out IToken _) == TokenType.Eof ? expression : null;
        }

        /// <summary>Takes the next token if it is the sign (or keyword).</summary>
        private bool Is(string stSign)
        {
            _scanner.GetNext(out IToken token);
            if (string.Equals(((Scanner.Token)token).Text, stSign, StringComparison.OrdinalIgnoreCase))
                return true;
            _scanner.SetPosition(token);
            return false;
        }

        private IExpression Binary(int nLevel)
        {
            if (nLevel == s_levels.Length)
                return Operand();
            IExpression left = Binary(nLevel + 1);
            while (left != null)
            {
                _scanner.GetNext(out IToken token);
                var op = s_levels[nLevel].FirstOrDefault(o => string.Equals(o.Sign, ((Scanner.Token)token).Text, StringComparison.OrdinalIgnoreCase));
                if (op.Sign == null)
                {
                    _scanner.SetPosition(token);
                    break;
                }
                IExpression right = Binary(nLevel + 1);
                left = right == null ? null : s_builder.CreateOperatorExpression(null, op.Op, left, right);
            }
            return left;
        }

        /// <summary>NOT and its operand, an expression in parentheses, a function's call, a literal or a variable access.</summary>
        private IExpression Operand()
        {
            TokenType type = _scanner.GetNext(out IToken token);
            string text = ((Scanner.Token)token).Text;
            if (type == TokenType.Identifier && string.Equals(text, "NOT", StringComparison.OrdinalIgnoreCase))
            {
                IExpression operand = Operand();
                return operand == null ? null : s_builder.CreateOperatorExpression(null, Operator.Not, operand);
            }
            if (type == TokenType.Operator && text == "(")
            {
                IExpression inner = Binary(0);
                return inner != null && Is(")") ? inner : null;
            }
            int nFunction = Array.FindIndex(s_functions, f => LanguageModelBuilder.IecText(f) == text.ToUpperInvariant());
            if (type == TokenType.Identifier && nFunction >= 0 && Is("("))
            {
                var operands = new List<IExpression>();
                do
                    operands.Add(Binary(0));
                while (operands.Last() != null && Is(","));
                return operands.Last() != null && Is(")") ? s_builder.CreateOperatorExpression(null, s_functions[nFunction], operands.ToArray()) : null;
            }
            if (type == TokenType.Literal && text.StartsWith("'"))
                return new LanguageModelBuilder.LiteralExpression(text, new Value(KindOfLiteral.String, 0, Unquote(text)));
            // A number with a minus sign before it is a negative number.
            bool bNegative = type == TokenType.Operator && text == "-";
            if (bNegative)
            {
                type = _scanner.GetNext(out token);
                text = ((Scanner.Token)token).Text;
                if (type != TokenType.Number)
                    return null;
            }
            if (type == TokenType.Number && text.Contains(".") && !text.Contains("#"))
            {
                double dValue = 0;
                Operator op = Operator.Other;
                bool bUnary = false;
                _scanner.GetReal(token, ref dValue, ref op, ref bUnary);
                return new LanguageModelBuilder.LiteralExpression((bNegative ? "-" : string.Empty) + text, new Value(KindOfLiteral.Float, bNegative ? -dValue : dValue, null));
            }
            if (type == TokenType.Number)
            {
                _scanner.GetInteger(token, out ulong ulValue, out bool _, out Operator _, out bool _);
                return s_builder.CreateLiteralExpression(null, bNegative ? -(long)ulValue : (long)ulValue);
            }
            if (type == TokenType.Identifier && (string.Equals(text, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "FALSE", StringComparison.OrdinalIgnoreCase)))
                return s_builder.CreateLiteralExpression(null, text.Length == 4);
            _scanner.SetPosition(token);
            return Access();
        }

        private IExpression Access()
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
                        if (Binary(0) == null)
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
                        return new CompoAccess(text, new Parser(new Scanner(left)).Access(), new Expression(text.Substring(text.LastIndexOf('.') + 1)));
                    }
                    return text.EndsWith("]") ? new IndexAccess(text) : new Expression(text);
                }
            }
        }

        /// <summary>The text of a STRING literal: in single quotes, $$, $' and $N/$L/$R/$T/$P escapes and $hh for a character.</summary>
        private static string Unquote(string stLiteral) =>
            Regex.Replace(stLiteral.Substring(1, stLiteral.Length - 2), @"\$([0-9A-Fa-f]{2}|.)", m => m.Length == 3 ? ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString()
                : "LNRTP".IndexOf(char.ToUpperInvariant(m.Value[1])) is int nEscape && nEscape >= 0 ? "\n\n\r\t\f"[nEscape].ToString() : m.Groups[1].Value);

        /// <summary>The value of a real or string literal.</summary>
        private sealed class Value : ILiteralValue
        {
            public Value(KindOfLiteral kind, double dValue, string stValue)
            {
                KindOf = kind;
                Float = dValue;
                String = stValue;
            }

            public KindOfLiteral KindOf { get; }

            public bool Bool => false;

            public long SignedLong => 0;

            public ulong UnsignedLong => 0;

            public double Float { get; }

            public string String { get; }

            public bool GetSignedLong(out long lValue)
            {
                lValue = 0;
                return false;
            }

            public bool GetUnsignedLong(out ulong ulValue)
            {
                ulValue = 0;
                return false;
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

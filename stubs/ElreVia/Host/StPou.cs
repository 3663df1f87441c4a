// Stand-in for the host platform: a POU in a small part of Structured Text, parsed and typed as the
// compiler's front end hands it to code generation. The part: "PROGRAM name" (variables in the
// data area; its code is a system entry) or "FUNCTION name : type" (variables in the frame), VAR
// blocks of elementary types up to 32 bits and STRING ("x AT %MB<n> : type" places x at byte n of the
// memory area), assignments, IF/ELSE, WHILE, and expressions with OR XOR AND, comparisons, + - * / MOD,
// NOT, parentheses, numbers (16#.. too), TRUE and FALSE; a string takes a 'literal' or a string; pragmas
// ({attribute 'name' := 'value'}) before the POU and before a variable's name. A
// binary operator works in the larger of its operands' types (a number takes the other's); a
// comparison gives BOOL. For a code generator that walks the parse tree itself, ParseTree is the POU
// in the compiler's tree form (StParseTree); what it generates is left in the POU (CompiledCode,
// CodeGeneratorStackSize).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    public class StPou : ICompiledPOU5
    {
        public const ushort DataArea = 0;
        public const ushort MemoryArea = 1;

        private static readonly Regex s_token = new Regex(@"\s+|\(\*[\s\S]*?\*\)|\{\s*attribute\s+'(?<an>[^']*)'(?:\s*:=\s*'(?<av>[^']*)')?\s*\}|(?<t>16#[0-9A-Fa-f_]+|\d+|'[^']*'|[A-Za-z_]\w*|%MB\d+|:=|<=|>=|<>|[-+*/=<>();:])|(?<bad>.)");
        private static readonly TypeClass[] s_types = { TypeClass.Bool, TypeClass.Byte, TypeClass.Word, TypeClass.DWord, TypeClass.SInt,
            TypeClass.Int, TypeClass.DInt, TypeClass.USInt, TypeClass.UInt, TypeClass.UDInt, TypeClass.Real, TypeClass.String };
        private static readonly RiscCodeAdapter s_adapter = new RiscCodeAdapter();

        private readonly List<KeyValuePair<string, int>> _tokens = new List<KeyValuePair<string, int>>();
        private readonly string[] _lines;
        private int _pos;
        private int _nextData;

        public string Name { get; }

        /// <summary>The attributes its pragmas before PROGRAM or FUNCTION give ({attribute 'name' := 'value'}), the value empty
        /// where none is given; the pragmas before a variable's name in a VAR block are that variable's.</summary>
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The pragmas after the first word, by the index of the word they stand before.</summary>
        private readonly Dictionary<int, Dictionary<string, string>> _pragmas = new Dictionary<int, Dictionary<string, string>>();

        private IStatement _parseTree;

        public IStatement ParseTree => _parseTree ?? (_parseTree = StParseTree.Build(this));

        /// <summary>The stand-in's scope holds no signatures of POUs: the POU has none.</summary>
        public int SignatureId => -1;

        public int ScratchSize => 0;

        public bool GetFlag(CompiledPOUFlags flag) => false;

        public int CodeGeneratorStackSize { get; set; }

        /// <summary>The POU's code, once the front end has compiled it.</summary>
        public ICompiledCode CompiledCode { get; set; }

        public Guid ObjectGuid => Guid.Empty;

        public bool IsProgram { get; }

        /// <summary>The bytes of the frame's variables (a multiple of 4).</summary>
        public int FrameSize { get; private set; }

        public List<Variable> Variables { get; } = new List<Variable>();

        public List<Statement> Statements { get; } = new List<Statement>();

        public ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint bp) =>
            ((RiscCompiledCode.Breakpoint)bp).Expression is Statement statement ? new SourcePosition(this, statement.Line) : null;

        /// <summary>The statement that starts on the line (counted from 1), or null.</summary>
        public Statement FindStatement(int nLine) => FindStatement(Statements, nLine);

        private static Statement FindStatement(IEnumerable<Statement> statements, int nLine)
        {
            foreach (Statement statement in statements ?? new Statement[0])
            {
                if (statement.Line == nLine)
                    return statement;
                Statement inner = FindStatement(statement.Then, nLine) ?? FindStatement(statement.Else, nLine);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>The POU; a program's variables in the data area start at nDataOffset (after the data of the
        /// programs compiled before it into the same application).</summary>
        public static StPou Parse(string stText, int nDataOffset = 0) => new StPou(stText, nDataOffset);

        /// <summary>Where the program's data starts in the data area.</summary>
        public int DataOffset { get; }

        private StPou(string stText, int nDataOffset)
        {
            DataOffset = _nextData = nDataOffset;
            _lines = stText.Replace("\r", "").Split('\n');
            for (int line = 0; line < _lines.Length; line++)
            {
                foreach (Match m in s_token.Matches(_lines[line]))
                {
                    if (m.Groups["bad"].Success)
                        throw Error($"unexpected '{m.Value}'", line);
                    if (m.Groups["an"].Success && _tokens.Count == 0)
                        Attributes[m.Groups["an"].Value] = m.Groups["av"].Value;
                    else if (m.Groups["an"].Success)
                    {
                        if (!_pragmas.ContainsKey(_tokens.Count))
                            _pragmas[_tokens.Count] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        _pragmas[_tokens.Count][m.Groups["an"].Value] = m.Groups["av"].Value;
                    }
                    if (m.Groups["t"].Success)
                        _tokens.Add(new KeyValuePair<string, int>(m.Groups["t"].Value, line));
                }
            }
            IsProgram = Is("PROGRAM");
            if (!IsProgram)
                Expect("FUNCTION");
            Name = Identifier();
            if (!IsProgram && Is(":"))
                Declare(Name, Type(), null);
            while (Is("VAR") || Is("VAR_TEMP"))
            {
                while (!Is("END_VAR"))
                {
                    _pragmas.TryGetValue(_pos, out Dictionary<string, string> attributes);
                    string stName = Identifier();
                    int? address = null;
                    if (Is("AT"))
                        address = int.Parse(Next().Substring(3));
                    Expect(":");
                    Declare(stName, Type(), address);
                    if (attributes != null)
                        Variables.Last().Attributes = attributes;
                    Expect(";");
                }
            }
            Statements.AddRange(Block(IsProgram ? "END_PROGRAM" : "END_FUNCTION"));
            Expect(IsProgram ? "END_PROGRAM" : "END_FUNCTION");
            FrameSize = (FrameSize + 3) & ~3;
        }

        private void Declare(string stName, TypeClass tc, int? address)
        {
            if (Variables.Any(v => string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase)))
                throw Error($"{stName} is declared twice");
            int size = s_adapter.GetTypeSize(tc), align = Math.Min(size, 4);
            Location location;
            if (address != null)
                location = new Location(MemoryArea, address.Value);
            else if (IsProgram)
            {
                _nextData = (_nextData + align - 1) / align * align;
                location = new Location(DataArea, _nextData);
                _nextData += size;
            }
            else
            {
                FrameSize = (FrameSize + size + align - 1) / align * align;
                location = new Location(-FrameSize);
            }
            Variables.Add(new Variable(stName, tc, location));
        }

        private List<Statement> Block(params string[] ends)
        {
            var statements = new List<Statement>();
            while (_pos < _tokens.Count && !ends.Any(e => Peek(e)))
            {
                var statement = new Statement { Text = _lines[_tokens[_pos].Value].Trim(), Line = _tokens[_pos].Value + 1 };
                if (Is("IF"))
                {
                    statement.Condition = Expression();
                    Expect("THEN");
                    statement.Then = Block("ELSE", "END_IF");
                    if (Is("ELSE"))
                        statement.Else = Block("END_IF");
                    Expect("END_IF");
                }
                else if (Is("WHILE"))
                {
                    statement.Condition = Expression();
                    statement.IsLoop = true;
                    Expect("DO");
                    statement.Then = Block("END_WHILE");
                    Expect("END_WHILE");
                }
                else
                {
                    statement.Target = Find(Identifier());
                    Expect(":=");
                    statement.Value = Typed(Expression(), statement.Target.Class);
                }
                Expect(";");
                statements.Add(statement);
            }
            return statements;
        }

        private Node Expression() => Binary(0);

        private static readonly string[][] s_levels = { new[] { "OR" }, new[] { "XOR" }, new[] { "AND" }, new[] { "=", "<>", "<", ">", "<=", ">=" }, new[] { "+", "-" }, new[] { "*", "/", "MOD" } };
        private static readonly Operator[][] s_operators = { new[] { Operator.Or }, new[] { Operator.Xor }, new[] { Operator.And },
            new[] { Operator.Equal, Operator.NotEqual, Operator.Less, Operator.Greater, Operator.LessEqual, Operator.GreaterEqual },
            new[] { Operator.Plus, Operator.Minus }, new[] { Operator.Mul, Operator.Div, Operator.Mod } };

        /// <summary>The operator as the source writes it.</summary>
        public static string OperatorText(Operator op)
        {
            if (op == Operator.Not)
                return "NOT";
            for (int level = 0; level < s_operators.Length; level++)
            {
                int i = Array.IndexOf(s_operators[level], op);
                if (i >= 0)
                    return s_levels[level][i];
            }
            return null;
        }

        private Node Binary(int nLevel)
        {
            if (nLevel == s_levels.Length)
                return Unary();
            Node left = Binary(nLevel + 1);
            for (int i; (i = Array.FindIndex(s_levels[nLevel], Peek)) >= 0;)
            {
                _pos++;
                Node right = Binary(nLevel + 1);
                TypeClass tc = left.IsLiteral ? right.Class : right.IsLiteral ? left.Class
                    : s_adapter.GetTypeSize(right.Class) > s_adapter.GetTypeSize(left.Class) ? right.Class : left.Class;
                left = new Node(s_operators[nLevel][i], nLevel == 3 ? TypeClass.Bool : tc, Typed(left, tc), Typed(right, tc));
            }
            return left;
        }

        private Node Unary()
        {
            if (Is("NOT"))
            {
                Node operand = Unary();
                return new Node(Operator.Not, operand.Class, operand);
            }
            if (Is("("))
            {
                Node inner = Expression();
                Expect(")");
                return inner;
            }
            string token = Next();
            if (string.Equals(token, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(token, "FALSE", StringComparison.OrdinalIgnoreCase))
                return new Node(token.Length == 4 ? 1 : 0, TypeClass.Bool);
            if (token[0] == '\'')
                return new Node(token.Substring(1, token.Length - 2));
            if (char.IsDigit(token[0]))
                return new Node(token.StartsWith("16#") ? Convert.ToInt64(token.Substring(3).Replace("_", ""), 16) : long.Parse(token), TypeClass.DInt);
            _pos--;
            return new Node(Find(Identifier()));
        }

        /// <summary>A number takes the type it is used with (a string literal keeps its own).</summary>
        private static Node Typed(Node node, TypeClass tc) => node.IsLiteral && node.Text == null ? new Node(node.Value, tc) : node;

        private TypeClass Type()
        {
            string token = Next();
            if (Enum.TryParse(token, true, out TypeClass tc) && s_types.Contains(tc))
                return tc;
            throw Error($"unknown type {token}");
        }

        private Variable Find(string stName) =>
            Variables.FirstOrDefault(v => string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase)) ?? throw Error($"{stName} is not declared");

        private string Identifier()
        {
            string token = Next();
            if (!char.IsLetter(token[0]) && token[0] != '_')
                throw Error($"name expected, not {token}", _tokens[_pos - 1].Value);
            return token;
        }

        private bool Peek(string stToken) => _pos < _tokens.Count && string.Equals(_tokens[_pos].Key, stToken, StringComparison.OrdinalIgnoreCase);

        private bool Is(string stToken)
        {
            if (!Peek(stToken))
                return false;
            _pos++;
            return true;
        }

        private void Expect(string stToken)
        {
            if (!Is(stToken))
                throw Error($"{stToken} expected");
        }

        private string Next() => _pos < _tokens.Count ? _tokens[_pos++].Key : throw Error("unexpected end");

        private FormatException Error(string stMessage, int? line = null) =>
            new FormatException($"line {(line ?? (_pos < _tokens.Count ? _tokens[_pos].Value : _lines.Length - 1)) + 1}: {stMessage}");

        public sealed class Variable
        {
            public Variable(string stName, TypeClass tc, Location location)
            {
                Name = stName;
                Class = tc;
                Location = location;
            }

            public string Name { get; }

            public TypeClass Class { get; }

            public Location Location { get; }

            /// <summary>The attributes its pragmas give.</summary>
            public Dictionary<string, string> Attributes { get; internal set; } = new Dictionary<string, string>();
        }

        /// <summary>A statement; an IF or WHILE has a Condition and Then (and Else), an assignment a Target and Value.</summary>
        public sealed class Statement : IExprement
        {
            public string Text { get; set; }

            /// <summary>The line the statement starts on (counted from 1).</summary>
            public int Line { get; set; }

            public IExprementPosition Position => null;

            public Variable Target { get; set; }

            public Node Value { get; set; }

            public Node Condition { get; set; }

            public bool IsLoop { get; set; }

            public List<Statement> Then { get; set; }

            public List<Statement> Else { get; set; }

            public void AddError(string stError) => StPou.AddError(stError);

            public override string ToString() => Text;
        }

        /// <summary>A compile error at a node goes to the message storage as the compiler's messages do.</summary>
        internal static void AddError(string stError) =>
            SystemInstances.MessageStorage?.AddMessage(new CompilerMessageCategory(), new CompilerMessage(Severity.Error, stError));

        /// <summary>An expression: a number, a variable or an operator with its operands.</summary>
        public sealed class Node : IOperatorExpression, ILiteralExpression, IVariableExpression
        {
            public Node(long lValue, TypeClass tc)
            {
                IsLiteral = true;
                Value = lValue;
                Class = tc;
                Operands = new IExpression[0];
            }

            public Node(string stText)
            {
                IsLiteral = true;
                Text = stText;
                Class = TypeClass.String;
                Operands = new IExpression[0];
            }

            public Node(Variable variable)
            {
                Variable = variable;
                Class = variable.Class;
                Operands = new IExpression[0];
            }

            public Node(Operator op, TypeClass tc, params Node[] operands)
            {
                Code = op;
                Class = tc;
                Operands = operands;
            }

            public bool IsLiteral { get; }

            public long Value { get; }

            /// <summary>The text of a string literal.</summary>
            public string Text { get; }

            public Variable Variable { get; }

            /// <summary>The variable's name (else the text of the node).</summary>
            public string Name => Variable?.Name ?? Text;

            public TypeClass Class { get; }

            public Operator Code { get; }

            public IExpression[] Operands { get; }

            public ICompiledType Type => new CompiledType(Class);

            public IExprementPosition Position => null;

            public IDataLocation DataLocation(IScope scope) => Variable?.Location;

            public ILiteralValue LiteralValue => IsLiteral ? new Literal(Value, Class) : null;

            public ILiteralValue Literal(IScope scope) => LiteralValue;

            /// <summary>The stand-in's POUs have no scratch area: no intermediate result lies in the frame.</summary>
            public int ScratchOffset => 0;

            public void AddError(string stError) => StPou.AddError(stError);

            public override string ToString()
            {
                if (IsLiteral)
                    return Class == TypeClass.Bool ? (Value != 0 ? "TRUE" : "FALSE") : Value.ToString();
                if (Variable != null)
                    return Variable.Name;
                if (Operands.Length == 1)
                    return $"{OperatorText(Code)} {Inner(0)}";
                return $"{Inner(0)} {OperatorText(Code)} {Inner(1)}";
            }

            private string Inner(int i) => Operands[i] is Node node && node.Operands.Length > 0 ? $"({node})" : Operands[i].ToString();
        }

        /// <summary>A number as the code generator reads it: BOOL, signed, unsigned or (for REAL) a float.</summary>
        public sealed class Literal : ILiteralValue
        {
            private readonly long _lValue;
            private readonly TypeClass _tc;

            public Literal(long lValue, TypeClass tc)
            {
                _lValue = lValue;
                _tc = tc;
            }

            public KindOfLiteral KindOf => _tc == TypeClass.Bool ? KindOfLiteral.Bool
                : s_adapter.IsReal(_tc) ? KindOfLiteral.Float
                : s_adapter.IsSigned(_tc) ? KindOfLiteral.Signed : KindOfLiteral.Unsigned;

            public bool Bool => _lValue != 0;

            public long SignedLong => _lValue;

            public ulong UnsignedLong => (ulong)_lValue;

            public double Float => _lValue;

            public string String => null;

            public bool GetSignedLong(out long lValue)
            {
                lValue = _lValue;
                return KindOf != KindOfLiteral.Unsigned || _lValue >= 0;
            }

            public bool GetUnsignedLong(out ulong ulValue)
            {
                ulValue = (ulong)_lValue;
                return KindOf == KindOfLiteral.Unsigned || _lValue >= 0;
            }
        }

        public sealed class CompiledType : IType
        {
            public CompiledType(TypeClass tc)
            {
                Class = tc;
            }

            public TypeClass Class { get; }

            public ICompiledType DeRefType => this;

            public ICompiledType BaseType => null;

            public int Size(IScope scope) => s_adapter.GetTypeSize(Class);

            /// <summary>The type's IEC name (INT, REAL, WORD).</summary>
            public override string ToString() => LanguageModelBuilder.IecName(Class);
        }

        /// <summary>A line of the POU's source.</summary>
        public sealed class SourcePosition : ISourcePosition
        {
            public SourcePosition(StPou pou, int nLine)
            {
                Pou = pou;
                Line = nLine;
            }

            public StPou Pou { get; }

            public int Line { get; }
        }

        /// <summary>An offset in a data area, or (relative) in the frame.</summary>
        public sealed class Location : IDataLocation2
        {
            public Location(ushort area, int nOffset)
            {
                Area = area;
                Offset = nOffset;
            }

            public bool IsEqual(IDataLocation other) => other != null && other.IsRelativ == IsRelativ && other.Area == Area && other.Offset == Offset;

            public Location(int nFrameOffset)
            {
                IsRelativ = true;
                Offset = nFrameOffset;
            }

            public bool IsRelativ { get; }

            public bool IsBitLocation => false;

            public int Offset { get; }

            public ushort Area { get; }

            public bool GetFlag(DataLocationFlag flag) => IsRelativ && flag == DataLocationFlag.FrameRelativ;
        }
    }
}

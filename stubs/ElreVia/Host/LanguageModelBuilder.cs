// Stand-in for the host platform: the language-model builder. It keeps what is built: each statement and expression
// holds its structured text (ToString), a sequence its statements, a statement the compiler messages attached to it
// (written before it as the message pragmas the build reports); the language model holds its POUs and methods and
// gives them as the host's language-model XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    public class LanguageModelBuilder : ILanguageModelBuilder6
    {
        public ILanguageModel CreateLanguageModel(Guid objectGuid) => new LanguageModel(objectGuid);

        public ISequenceStatement2 CreateSequenceStatement(IExprementPosition position) => new Sequence(position);

        public IExprementPosition CreateExprementPosition(long lPosition) => new SourcePosition { Position = lPosition };

        public IStatement ParseSTSnippet(string stSnippet, bool bCompilerGenerated) => new Statement(null, stSnippet.TrimEnd());

        public IVariableExpression2 CreateVariableExpression(IExprementPosition position, string stName) => new Variable(stName);

        public IStatement CreateEmptyStatement(IExprementPosition position) => new Statement(position, ";");

        public void CreateCompilerMessage(IExprementPosition position, IStatement statement, string stMessage, Severity severity, ShowAttribute show) =>
            ((Statement)statement).Messages.Add(string.Format("{0}{{{1} '{2}' show_compile}}",
                position == null ? string.Empty : "{p " + position.Position + "}",
                severity == Severity.Warning ? "warning" : severity == Severity.Information ? "info" : "error", stMessage.Replace("'", "$'")));

        public class SourcePosition : IExprementPosition
        {
            public long Position { get; set; }

            public short PositionOffset { get; set; }
        }

        public class Statement : IStatement, ICloneable
        {
            private readonly string _text;

            public Statement(IExprementPosition position, string stText)
            {
                Position = position;
                _text = stText;
            }

            public IExprementPosition Position { get; }

            /// <summary>The compiler messages attached, as their pragmas.</summary>
            public List<string> Messages { get; } = new List<string>();

            /// <summary>The errors the build reported at the statement.</summary>
            public List<string> Errors { get; } = new List<string>();

            public void AddError(string stError) => Errors.Add(stError);

            /// <summary>A copy to put into another place of the tree.</summary>
            public object Clone() => MemberwiseClone();

            protected virtual string Text => _text;

            public override string ToString() => string.Concat(Messages.Select(m => m + Environment.NewLine)) + Text;
        }

        public class Sequence : Statement, ISequenceStatement2
        {
            private readonly List<IStatement> _statements = new List<IStatement>();

            public Sequence(IExprementPosition position) : base(position, null)
            {
            }

            public IStatement[] Statements => _statements.ToArray();

            public void AddStatement(IStatement statement) => _statements.Add(statement);

            public void InsertStatement(int index, IStatement statement) => _statements.Insert(index, statement);

            public void AddSequenceStatement(ISequenceStatement sequence) => _statements.AddRange(sequence.Statements);

            protected override string Text => string.Join(Environment.NewLine, _statements.Select(s => s.ToString()));
        }

        public class Expression : IExpression, ICloneable
        {
            private readonly string _text;

            public Expression(string stText)
            {
                _text = stText;
            }

            public ICompiledType Type => null;

            public IExprementPosition Position => null;

            public IDataLocation DataLocation(IScope scope) => null;

            public virtual bool IsLiteral => false;

            public virtual ILiteralValue Literal(IScope scope) => null;

            public int ScratchOffset => 0;

            public List<string> Errors { get; } = new List<string>();

            public void AddError(string stError) => Errors.Add(stError);

            /// <summary>A copy to put into another place of the tree.</summary>
            public object Clone() => MemberwiseClone();

            public override string ToString() => _text;
        }

        public class Variable : Expression, IVariableExpression, IVariableExpression2
        {
            public Variable(string stName) : base(stName)
            {
                Name = stName;
            }

            public string Name { get; }

            /// <summary>Built expressions are not bound to a scope's variables.</summary>
            public IVariable GetVariable(IScope scope) => null;
        }

        public class LanguageModel : ILanguageModel
        {
            private readonly Guid _objectGuid;
            private readonly List<XElement> _entries = new List<XElement>();

            public LanguageModel(Guid objectGuid)
            {
                _objectGuid = objectGuid;
            }

            public void AddPou(Guid pouGuid, Guid messageGuid, string stName, string stInterface, IStatement implementation) =>
                _entries.Add(new XElement("pou", new XAttribute("id", pouGuid), new XAttribute("message-id", messageGuid), new XAttribute("name", stName),
                    new XElement("interface", stInterface), new XElement("body", implementation?.ToString() ?? string.Empty)));

            public void AddMethod(Guid methodGuid, Guid pouGuid, string stName, string stInterface, IStatement implementation) =>
                _entries.Add(new XElement("method", new XAttribute("id", methodGuid), new XAttribute("pou-id", pouGuid), new XAttribute("name", stName),
                    new XElement("interface", stInterface), new XElement("body", implementation?.ToString() ?? string.Empty)));

            public string ToXml() => new XElement("language-model", new XAttribute("object-id", _objectGuid), _entries).ToString();

            public override string ToString() => ToXml();
        }

        /// <summary>The POUs and GVLs that the host's POU builders build into this builder (each gives its text).</summary>
        public List<object> Built { get; } = new List<object>();

        public ICompiledType ParseType(string stType) => new ParsedType(stType.Trim());

        public ICompoAccessExpression CreateCompoAccessExpression(IExprementPosition position, IExpression left, IExpression right) => new CompoAccess(left, right);

        public IExpression CreateSystemScopeExpression(IExprementPosition position, IExpression expression) => new Expression("__SYSTEM." + expression);

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, long value) =>
            new LiteralExpression(value.ToString(), new StPou.Literal(value, TypeClass.LInt));

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, ulong value) =>
            new LiteralExpression(value.ToString(), new StPou.Literal((long)value, TypeClass.ULInt));

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, string value) =>
            new LiteralExpression("'" + value.Replace("$", "$$").Replace("'", "$'") + "'", null);

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, bool value) =>
            new LiteralExpression(value ? "TRUE" : "FALSE", new StPou.Literal(value ? 1 : 0, TypeClass.Bool));

        public IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, params IExpression[] operands) => new OperatorExpression(op, operands);

        public IExpression CreateTypeExpression(IExprementPosition position, ICompiledType type) => new Expression(type.ToString());

        public IStatement CreateCallStatement(IExprementPosition position, IExpression callee, IExpression result, IExpression instance,
            List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs) =>
            new Statement(position, string.Format("{0}{1}{2}({3});", result == null ? string.Empty : result + " := ", instance == null ? string.Empty : instance + ".",
                callee, string.Join(", ", inputs.Select(i => i.LValue + " := " + i.RValue).Concat(outputs.Select(o => o.LValue + " => " + o.RValue)))));

        public IExpressionStatement CreateAssignmentStatement(IExprementPosition position, IExpression left, IExpression right) =>
            new ExpressionStatement(position, new Assignment(left, right, Operator.Assignment));

        public IDefinedExpression CreateDefinedExpression(IExprementPosition position, IExpression expression) => new DefinedExpression(expression);

        public IStatement CreatePragmaIfStatement(IExprementPosition position, IExpression condition, IStatement thenStatement, IStatement elseStatement = null) =>
            new PragmaIf(position, condition, thenStatement, elseStatement);

        /// <summary>"{IF condition} then {ELSE} else {END_IF}"; its text follows the statements added to its parts later.</summary>
        public class PragmaIf : Statement
        {
            private readonly IExpression _condition;
            private readonly IStatement _then;
            private readonly IStatement _else;

            public PragmaIf(IExprementPosition position, IExpression condition, IStatement thenStatement, IStatement elseStatement) : base(position, null)
            {
                _condition = condition;
                _then = thenStatement;
                _else = elseStatement;
            }

            protected override string Text => "{IF " + _condition + "}" + Environment.NewLine + _then
                + (_else == null ? string.Empty : Environment.NewLine + "{ELSE}" + Environment.NewLine + _else) + Environment.NewLine + "{END_IF}";
        }

        public IExpression CreateVariableReference(IExprementPosition statementPosition, IExpression variableExpr) => new Expression("variable: " + variableExpr);

        public IExpression CreatePouReference(IExprementPosition position, IExpression pou) => new Expression("pou: " + pou);

        public IExpression CreatePragmaOperatorExpression(IExprementPosition statementPosition, Operator oper, IExpression operand1, IExpression operand2 = null) =>
            new Expression(operand2 == null ? IecText(oper) + " (" + operand1 + ")" : "(" + operand1 + ") " + IecText(oper) + " (" + operand2 + ")");

        /// <summary>
        /// The IEC text of an operator: its sign or keyword, else the name of the IEC function it is written as. The
        /// enum names one value several times; the first and second names of a pair (Plus and Add … Ge) are one operator.
        /// </summary>
        public static string IecText(Operator op)
        {
            switch (op)
            {
                case Operator.Plus: case Operator.Add: return "+";
                case Operator.Minus: case Operator.Sub: case Operator.UnaryMinus: case Operator.NEG: return "-";
                case Operator.Mul: case Operator.Multiplication: return "*";
                case Operator.Div: case Operator.Divide: return "/";
                case Operator.Mod: return "MOD";
                case Operator.And: case Operator.VarBitAnd: return "AND";
                case Operator.Or: case Operator.VarBitOr: return "OR";
                case Operator.Xor: case Operator.VarBitXor: return "XOR";
                case Operator.Not: return "NOT";
                case Operator.BitAndNot: return "AND NOT";
                case Operator.AND_THEN: return "AND_THEN";
                case Operator.OR_ELSE: return "OR_ELSE";
                case Operator.Equal: case Operator.Eq: return "=";
                case Operator.NotEqual: case Operator.Ne: case Operator.NotEq: return "<>";
                case Operator.Less: case Operator.Lt: return "<";
                case Operator.Greater: case Operator.Gt: return ">";
                case Operator.LessEqual: case Operator.Le: return "<=";
                case Operator.GreaterEqual: case Operator.Ge: return ">=";
                case Operator.Contents: return "^";
                case Operator.ADR: return "ADR";
                case Operator.SizeOf: return "SIZEOF";
                case Operator.Ref: return "REF";
                case Operator.Sel: return "SEL";
                case Operator.Shl: return "SHL";
                case Operator.Shr: return "SHR";
                case Operator.Rol: return "ROL";
                case Operator.Ror: return "ROR";
                case Operator.Expt: return "EXPT";
                case Operator.Limit: return "LIMIT";
                case Operator.Sqrt: return "SQRT";
                case Operator.Ln: return "LN";
                case Operator.Log: return "LOG";
                case Operator.Trunc: return "TRUNC";
                case Operator.ToInt: return "TO_INT";
                default: return op.ToString().ToUpperInvariant();
            }
        }

        public ISequenceStatement2 CreateSequenceStatement(IExprementPosition position, List<IStatement> statements)
        {
            var sequence = new Sequence(position);
            foreach (IStatement statement in statements)
                sequence.AddStatement(statement);
            return sequence;
        }

        public IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, List<IExpression> operands) => new OperatorExpression(op, operands.ToArray());

        public IOperatorExpression CreateOperatorExpression(IExprementPosition position, IExpression left, Operator op, IExpression right = null) =>
            new OperatorExpression(op, right == null ? new[] { left } : new[] { left, right });

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, long value, TypeClass type) =>
            new LiteralExpression(IecName(type) + "#" + value, new StPou.Literal(value, type));

        /// <summary>The IEC name of the type class (its upper-case name).</summary>
        public static string IecName(TypeClass type) =>
            Enum.GetNames(typeof(TypeClass)).FirstOrDefault(n => (TypeClass)Enum.Parse(typeof(TypeClass), n) == type && n.All(char.IsUpper))
            ?? type.ToString().ToUpperInvariant();

        public IIfStatement CreateIfStatement(IExprementPosition position, IExpression expression, IStatement thenBlock, IStatement elseBlock = null) =>
            new IfStatement(position, expression, thenBlock, elseBlock);

        public ICaseLabelStatement CreateCaseLabelStatement(IExprementPosition position, List<IExpression> labels) => new CaseLabel(position, labels.ToArray());

        public ICase CreateCase(ICaseLabelStatement label, IStatement statements) => new Case(label, statements);

        public ICaseStatement CreateCaseStatement(IExprementPosition statementPosition, IExpression expr, List<ICase> items, IStatement elseSeq) =>
            new CaseStatement(statementPosition, expr, items.ToArray(), elseSeq);

        public IAssignmentExpression CreateAssignmentExpression(IExprementPosition position, IExpression left, IExpression right, Operator op = Operator.Assignment) =>
            new Assignment(left, right, op);

        public IExpressionStatement CreateExpressionStatement(IExpression expression) => new ExpressionStatement(null, expression);

        public IForStatement CreateForStatement(IExprementPosition position, IAssignmentExpression expression, IExpression toExpression, IExpression byExpression, IStatement bodyStatements) =>
            new ForStatement(position, expression, toExpression, byExpression, bodyStatements);

        public IExitStatement CreateExitStatement(IExprementPosition position) => new Exit(position);

        public IStatement CreateReturnStatement(IExprementPosition position, IExpression expression) =>
            new Statement(position, expression == null ? "RETURN;" : "RETURN " + expression + ";");

        public IConversionExpression CreateConversionExpression(IExprementPosition position, TypeClass from, TypeClass to, IExpression expression) =>
            new Conversion(from, to, expression);

        public IDeRefAccessExpression CreateDeRefAccessExpression(IExprementPosition statementPosition, IExpression pointerExpression) => new DeRefAccess(pointerExpression);

        public IIndexAccessExpression CreateIndexAccessExpression(IExprementPosition position, IExpression array, IExpression index) => new IndexAccess(array, index);

        public IThisExpression CreateThisExpression(IExprementPosition position) => new This();

        public IArrayInitialization CreateArrayInitialisation(IExprementPosition position, IList<IExpression> values) => new ArrayInitialization(values.ToArray());

        public IExpression CreateHasAttributeExpression(IExprementPosition statementPosition, IExpression accessExpr, string attributeName) =>
            new Expression("hasattribute(" + accessExpr + ", '" + attributeName + "')");

        public IPragmaStatement CreatePragmaStatement2(IExprementPosition position, string pragma) => new Pragma(position, "{" + pragma + "}");

        public IExpression ParseExpression(string expression, bool compilerGenerated) => new Expression(expression.Trim());

        public class ExpressionStatement : Statement, IExpressionStatement
        {
            public ExpressionStatement(IExprementPosition position, IExpression expr) : base(position, expr + ";")
            {
                Expr = expr;
            }

            public IExpression Expr { get; }
        }

        public class Assignment : Expression, IAssignmentExpression
        {
            public Assignment(IExpression left, IExpression right, Operator op)
                : base(left + (op == Operator.AssignAddr ? " REF= " : " := ") + right)
            {
                LValue = left;
                RValue = right;
            }

            public IExpression LValue { get; }

            public IExpression RValue { get; }
        }

        public class IfStatement : Statement, IIfStatement
        {
            public IfStatement(IExprementPosition position, IExpression condition, IStatement ifThen, IStatement ifElse) : base(position, null)
            {
                Condition = condition;
                IfThen = ifThen;
                IfElse = ifElse;
            }

            public IExpression Condition { get; }

            public IStatement IfThen { get; }

            public IStatement IfElse { get; }

            protected override string Text => "IF " + Condition + " THEN" + Environment.NewLine + IfThen
                + (IfElse == null ? string.Empty : Environment.NewLine + "ELSE" + Environment.NewLine + IfElse) + Environment.NewLine + "END_IF";
        }

        public class CaseLabel : Statement, ICaseLabelStatement
        {
            public CaseLabel(IExprementPosition position, IExpression[] labels) : base(position, string.Join(", ", labels.Select(l => l.ToString())) + ":")
            {
                cases = labels;
            }

            public IExpression[] cases { get; }
        }

        public class Case : ICase
        {
            public Case(ICaseLabelStatement label, IStatement controlled)
            {
                Label = label;
                Controlled = controlled;
            }

            public ICaseLabelStatement Label { get; }

            public IStatement Controlled { get; }

            public override string ToString() => Label + Environment.NewLine + Controlled;
        }

        public class CaseStatement : Statement, ICaseStatement
        {
            public CaseStatement(IExprementPosition position, IExpression @switch, ICase[] cases, IStatement @else) : base(position, null)
            {
                Switch = @switch;
                Cases = cases;
                Else = @else;
            }

            public IExpression Switch { get; }

            public ICase[] Cases { get; }

            public IStatement Else { get; }

            protected override string Text => "CASE " + Switch + " OF" + string.Concat(Cases.Select(c => Environment.NewLine + c))
                + (Else == null ? string.Empty : Environment.NewLine + "ELSE" + Environment.NewLine + Else) + Environment.NewLine + "END_CASE";
        }

        public class ForStatement : Statement, IForStatement
        {
            public ForStatement(IExprementPosition position, IAssignmentExpression start, IExpression upperBound, IExpression by, IStatement controlled) : base(position, null)
            {
                CounterStart = new ExpressionStatement(position, start);
                UpperBound = upperBound;
                By = by;
                Condition = new OperatorExpression(Operator.LessEqual, new[] { start.LValue, upperBound });
                Counter = new ExpressionStatement(position, new Assignment(start.LValue, new OperatorExpression(Operator.Add, new[] { start.LValue, by ?? new Expression("1") }), Operator.Assignment));
                Controlled = controlled;
            }

            public IStatement CounterStart { get; }

            public IExpression UpperBound { get; }

            public IExpression By { get; }

            public IExpression Condition { get; }

            public IStatement Counter { get; }

            public IStatement Controlled { get; }

            protected override string Text => "FOR " + ((IExpressionStatement)CounterStart).Expr + " TO " + UpperBound + (By == null ? string.Empty : " BY " + By) + " DO"
                + Environment.NewLine + Controlled + Environment.NewLine + "END_FOR";
        }

        public class Exit : Statement, IExitStatement
        {
            public Exit(IExprementPosition position) : base(position, "EXIT;")
            {
            }
        }

        public class Pragma : Statement, IPragmaStatement
        {
            public Pragma(IExprementPosition position, string stText) : base(position, stText)
            {
            }
        }

        public class Conversion : Expression, IConversionExpression
        {
            public Conversion(TypeClass from, TypeClass to, IExpression exp)
                : base((from == TypeClass.Any ? string.Empty : IecName(from) + "_") + "TO_" + IecName(to) + "(" + exp + ")")
            {
                From = from;
                To = to;
                Exp = exp;
            }

            public TypeClass From { get; }

            public TypeClass To { get; }

            public IExpression Exp { get; }

            public bool Implicit => false;
        }

        public class DeRefAccess : Expression, IDeRefAccessExpression
        {
            public DeRefAccess(IExpression pointer) : base(pointer + "^")
            {
                Base = pointer;
            }

            public IExpression Base { get; }
        }

        public class IndexAccess : Expression, IIndexAccessExpression
        {
            public IndexAccess(IExpression array, IExpression index) : base(array + "[" + index + "]")
            {
            }
        }

        public class This : Expression, IThisExpression
        {
            public This() : base("THIS")
            {
            }
        }

        public class ArrayInitialization : Expression, IArrayInitialization
        {
            public ArrayInitialization(IExpression[] values) : base("[" + string.Join(", ", values.Select(v => v.ToString())) + "]")
            {
                Values = values;
            }

            public IExpression[] Values { get; }
        }

        /// <summary>A type read from its declaration text: its class (an elementary type's, else a user-defined one).</summary>
        public class ParsedType : IType
        {
            private readonly string _text;

            public ParsedType(string stText)
            {
                _text = stText;
                string name = stText.Split('(')[0].Trim();
                Class = stText.StartsWith("ARRAY", StringComparison.OrdinalIgnoreCase) ? TypeClass.Array
                    : Enum.TryParse(name, true, out TypeClass tc) && !name.Any(char.IsDigit) ? tc : TypeClass.Userdef;
            }

            public TypeClass Class { get; }

            public ICompiledType DeRefType => this;

            public ICompiledType BaseType => null;

            public int Size(IScope scope) => new RiscCodeAdapter().GetTypeSize(Class);

            public override string ToString() => _text;
        }

        public class CompoAccess : Expression, ICompoAccessExpression
        {
            public CompoAccess(IExpression left, IExpression right) : base(left + "." + right)
            {
                Left = left;
                Right = right;
            }

            public IExpression Left { get; }

            public IExpression Right { get; }
        }

        public class LiteralExpression : Expression, ILiteralExpression
        {
            public LiteralExpression(string stText, ILiteralValue value) : base(stText)
            {
                LiteralValue = value;
            }

            public ILiteralValue LiteralValue { get; }

            public override bool IsLiteral => true;

            public override ILiteralValue Literal(IScope scope) => LiteralValue;
        }

        public class OperatorExpression : Expression, IOperatorExpression
        {
            private static readonly string[] s_keywords = { "MOD", "AND", "OR", "XOR", "NOT", "AND NOT", "AND_THEN", "OR_ELSE" };

            public OperatorExpression(Operator op, IExpression[] operands) : base(Text(op, operands))
            {
                Code = op;
                Operands = operands;
            }

            /// <summary>
            /// A sign or keyword stands between two operands and before one (a pointer's ^ after it), an operand that is
            /// such an operation in parentheses; any other operator is written as a call of its function.
            /// </summary>
            private static string Text(Operator op, IExpression[] operands)
            {
                string iec = IecText(op);
                if (!IsSign(iec))
                    return iec + "(" + string.Join(", ", operands.Select(o => o.ToString())) + ")";
                string[] texts = operands.Select(o => o is OperatorExpression e && IsSign(IecText(e.Code)) && e.Code != Operator.Contents ? "(" + o + ")" : o.ToString()).ToArray();
                return iec == "^" ? texts[0] + iec : texts.Length == 1 ? iec + (char.IsLetter(iec[0]) ? " " : string.Empty) + texts[0] : string.Join(" " + iec + " ", texts);
            }

            private static bool IsSign(string iec) => !char.IsLetter(iec[0]) || s_keywords.Contains(iec);

            public Operator Code { get; }

            public IExpression[] Operands { get; }
        }

        public class DefinedExpression : Expression, IDefinedExpression
        {
            public DefinedExpression(IExpression expression) : base("defined (" + expression + ")")
            {
            }
        }
    }
}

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
        }

        public class Statement : IStatement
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

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, long lValue) =>
            new LiteralExpression(lValue.ToString(), new StPou.Literal(lValue, TypeClass.LInt));

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, ulong ulValue) =>
            new LiteralExpression(ulValue.ToString(), new StPou.Literal((long)ulValue, TypeClass.ULInt));

        public ILiteralExpression CreateLiteralExpression(IExprementPosition position, string stValue) =>
            new LiteralExpression("'" + stValue.Replace("$", "$$").Replace("'", "$'") + "'", null);

        public IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, params IExpression[] operands) => new OperatorExpression(op, operands);

        public IExpression CreateTypeExpression(IExprementPosition position, ICompiledType type) => new Expression(type.ToString());

        public IStatement CreateCallStatement(IExprementPosition position, IExpression callee, IExpression result, IExpression instance,
            List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs) =>
            new Statement(position, string.Format("{0}{1}{2}({3});", result == null ? string.Empty : result + " := ", instance == null ? string.Empty : instance + ".",
                callee, string.Join(", ", inputs.Select(i => i.LValue + " := " + i.RValue).Concat(outputs.Select(o => o.LValue + " => " + o.RValue)))));

        public IStatement CreateAssignmentStatement(IExprementPosition position, IExpression left, IExpression right) => new Statement(position, left + " := " + right + ";");

        public IDefinedExpression CreateDefinedExpression(IExprementPosition position, IExpression expression) => new DefinedExpression(expression);

        public IStatement CreatePragmaIfStatement(IExprementPosition position, IExpression condition, IStatement thenStatement, IStatement elseStatement) =>
            new Statement(position, "{IF " + condition + "}" + Environment.NewLine + thenStatement
                + (elseStatement == null ? string.Empty : Environment.NewLine + "{ELSE}" + Environment.NewLine + elseStatement) + Environment.NewLine + "{END_IF}");

        public IExpression CreateVariableReference(IExprementPosition position, IExpression variable) => new Expression("variable: " + variable);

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
            public OperatorExpression(Operator op, IExpression[] operands)
                : base(string.Format("{0}({1})", op == Operator.SizeOf ? "SIZEOF" : op == Operator.ADR ? "ADR" : op.ToString().ToUpperInvariant(), string.Join(", ", operands.Select(o => o.ToString()))))
            {
                Code = op;
                Operands = operands;
            }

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

// Stand-in for the host platform: the parse tree of a StPou as the compiler's front end hands it to a
// code generator that walks it itself: a sequence of statements; an assignment is an expression
// statement, with a conversion where the value's type is not the variable's; WHILE stays a loop;
// IF is lowered to jumps and labels (a conditional jump to the ELSE part on the negated condition,
// a jump over the ELSE part). Expressions are the POU's own nodes.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public static class StParseTree
    {
        public static IStatement Build(StPou pou)
        {
            int nLabels = 0;
            return new Sequence(pou.Statements.SelectMany(s => Statement(s, ref nLabels)).ToArray());
        }

        /// <summary>The comparison that holds when the given one does not; null for other operators.</summary>
        public static Operator? Negated(Operator op)
        {
            Operator[] pairs = { Operator.Equal, Operator.NotEqual, Operator.Less, Operator.GreaterEqual, Operator.Greater, Operator.LessEqual,
                Operator.ARGEQ, Operator.ARGNE, Operator.ARGLT, Operator.ARGGE, Operator.ARGGT, Operator.ARGLE,
                Operator.Eq, Operator.Ne, Operator.Lt, Operator.Ge, Operator.Gt, Operator.Le };
            int i = System.Array.IndexOf(pairs, op);
            return i < 0 ? (Operator?)null : pairs[i ^ 1];
        }

        private static IEnumerable<IStatement> Statement(StPou.Statement statement, ref int nLabels)
        {
            var list = new List<IStatement>();
            if (statement.Target != null)
            {
                IExpression value = statement.Value;
                if (statement.Value.Class != statement.Target.Class)
                    value = new Conversion(statement.Value, statement.Target.Class);
                list.Add(new ExpressionStatement(new Assignment(new StPou.Node(statement.Target), value, statement.Text)));
            }
            else if (statement.IsLoop)
            {
                var body = new List<IStatement>();
                foreach (StPou.Statement inner in statement.Then)
                    body.AddRange(Statement(inner, ref nLabels));
                list.Add(new While(statement.Condition, new Sequence(body.ToArray()), statement.Text));
            }
            else
            {
                int n = ++nLabels;
                string stElse = "ELSE_" + n, stEnd = "END_IF_" + n;
                StPou.Node condition = statement.Condition;
                Operator? negated = condition.Operands.Length == 2 ? Negated(condition.Code) : null;
                condition = negated != null ? new StPou.Node(negated.Value, condition.Class, (StPou.Node)condition.Operands[0], (StPou.Node)condition.Operands[1])
                    : new StPou.Node(Operator.Not, condition.Class, condition);
                list.Add(new Jump(condition, stElse, statement.Text));
                foreach (StPou.Statement inner in statement.Then)
                    list.AddRange(Statement(inner, ref nLabels));
                if (statement.Else != null)
                    list.Add(new Jump(null, stEnd, "ELSE"));
                list.Add(new LabelStatement(stElse));
                if (statement.Else != null)
                {
                    foreach (StPou.Statement inner in statement.Else)
                        list.AddRange(Statement(inner, ref nLabels));
                    list.Add(new LabelStatement(stEnd));
                }
            }
            return list;
        }

        public abstract class Node : IStatement
        {
            private readonly string _text;

            protected Node(string stText)
            {
                _text = stText;
            }

            /// <summary>The stand-in's tree keeps no source positions.</summary>
            public IExprementPosition Position => null;

            public void AddError(string stError) => StPou.AddError(stError);

            public override string ToString() => _text;
        }

        public sealed class Sequence : Node, ISequenceStatement
        {
            private readonly System.Collections.Generic.List<IStatement> _statements;

            public Sequence(IStatement[] statements) : base(null)
            {
                _statements = new System.Collections.Generic.List<IStatement>(statements);
            }

            public IStatement[] Statements => _statements.ToArray();

            public void AddStatement(IStatement statement) => _statements.Add(statement);

            public void InsertStatement(int index, IStatement statement) => _statements.Insert(index, statement);
        }

        public sealed class ExpressionStatement : Node, IExpressionStatement
        {
            public ExpressionStatement(IExpression expr) : base(expr.ToString())
            {
                Expr = expr;
            }

            public IExpression Expr { get; }
        }

        public sealed class While : Node, IWhileStatement
        {
            public While(IExpression condition, IStatement controlled, string stText) : base(stText)
            {
                Condition = condition;
                Controlled = controlled;
            }

            public IExpression Condition { get; }

            public IStatement Controlled { get; }
        }

        public sealed class Jump : Node, IJumpStatement
        {
            public Jump(IExpression condition, string stLabel, string stText) : base(stText)
            {
                Condition = condition;
                Label = stLabel;
            }

            public IExpression Condition { get; }

            public string Label { get; }
        }

        public sealed class LabelStatement : Node, ILabelStatement
        {
            public LabelStatement(string stText) : base(stText)
            {
            }

            public string Text => ToString();
        }

        /// <summary>The node of an expression that has a type but no place of its own (an assignment, a conversion).</summary>
        public abstract class Expression : IExpression
        {
            private readonly string _text;

            protected Expression(TypeClass tc, string stText)
            {
                Type = new StPou.CompiledType(tc);
                _text = stText;
            }

            public ICompiledType Type { get; }

            public IExprementPosition Position => null;

            public IDataLocation DataLocation(IScope scope) => null;

            public bool IsLiteral => false;

            public ILiteralValue Literal(IScope scope) => null;

            public int ScratchOffset => 0;

            public void AddError(string stError) => StPou.AddError(stError);

            public override string ToString() => _text;
        }

        /// <summary>An assignment; its LValue is a node of its own, which the code adapter writes.</summary>
        public sealed class Assignment : Expression, IAssignmentExpression
        {
            public Assignment(StPou.Node lValue, IExpression rValue, string stText) : base(lValue.Class, stText)
            {
                LValue = lValue;
                RValue = rValue;
            }

            public IExpression LValue { get; }

            public IExpression RValue { get; }
        }

        /// <summary>The conversion the compiler inserts where a value is assigned to a variable of another type.</summary>
        public sealed class Conversion : Expression, IConversionExpression
        {
            public Conversion(StPou.Node exp, TypeClass to) : base(to, exp.ToString())
            {
                Exp = exp;
                From = exp.Class;
                To = to;
            }

            public IExpression Exp { get; }

            public TypeClass From { get; }

            public TypeClass To { get; }

            public bool Implicit => true;
        }
    }
}

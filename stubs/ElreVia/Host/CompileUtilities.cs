// Stand-in for the host platform: the compile utilities. An expression is parsed and typed as the stand-in's ST
// front end (StPou) does it: numbers (16#.. too), TRUE/FALSE, strings and operators on them, a constant one's value
// its literal; a name is not known in the stand-in's scopes of signatures and gives an error, as any text that is no
// such expression does, and so does a division by zero.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    public class CompileUtilities : ICompileUtilities
    {
        public IExpression ParseAndTypifyExpression(Guid applicationGuid, string stExpression, int nSignatureId, out IEnumerable<IMessage> messages)
        {
            try
            {
                StPou pou = StPou.Parse("FUNCTION Expression : DINT\nExpression := " + stExpression + ";\nEND_FUNCTION");
                StPou.Node node = pou.Statements[0].Value;
                messages = new IMessage[0];
                return new TypedExpression(node, node.Text == null ? new StPou.Literal(Value(node), node.Class) : node.LiteralValue);
            }
            catch (Exception e) when (e is FormatException || e is DivideByZeroException)
            {
                messages = new IMessage[] { new CompilerMessage(Severity.Error, e.Message) };
                return null;
            }
        }

        /// <summary>The value of a constant expression (a comparison's and BOOL's 1 or 0).</summary>
        private static long Value(StPou.Node node)
        {
            if (node.IsLiteral)
                return node.Value;
            long[] v = node.Operands.Cast<StPou.Node>().Select(Value).ToArray();
            switch (node.Code)
            {
                case Operator.Not: return node.Class == TypeClass.Bool ? (v[0] == 0 ? 1 : 0) : ~v[0];
                case Operator.Or: return v[0] | v[1];
                case Operator.Xor: return v[0] ^ v[1];
                case Operator.And: return v[0] & v[1];
                case Operator.Equal: return v[0] == v[1] ? 1 : 0;
                case Operator.NotEqual: return v[0] != v[1] ? 1 : 0;
                case Operator.Less: return v[0] < v[1] ? 1 : 0;
                case Operator.Greater: return v[0] > v[1] ? 1 : 0;
                case Operator.LessEqual: return v[0] <= v[1] ? 1 : 0;
                case Operator.GreaterEqual: return v[0] >= v[1] ? 1 : 0;
                case Operator.Plus: return v[0] + v[1];
                case Operator.Minus: return v[0] - v[1];
                case Operator.Mul: return v[0] * v[1];
                case Operator.Div: return v[0] / v[1];
                default: return v[0] % v[1];
            }
        }

        /// <summary>The typed expression: the front end's node.</summary>
        private sealed class TypedExpression : IExpression5
        {
            private readonly StPou.Node _node;

            private readonly ILiteralValue _literal;

            public TypedExpression(StPou.Node node, ILiteralValue literal)
            {
                _node = node;
                _literal = literal;
            }

            public ICompiledType Type => _node.Type;

            public IDataLocation DataLocation(IScope scope) => _node.DataLocation(scope);

            public bool IsLiteral => _node.IsLiteral;

            /// <summary>The expression's value (a constant expression's too).</summary>
            public ILiteralValue Literal(IScope scope) => _literal;

            public int ScratchOffset => _node.ScratchOffset;

            /// <summary>The stand-in's expressions name no variable of a scope.</summary>
            public IVariable GetVariable(IScope scope) => null;

            public void AddError(string stError) => _node.AddError(stError);

            public IExprementPosition Position => _node.Position;

            public override string ToString() => _node.ToString();
        }
    }
}

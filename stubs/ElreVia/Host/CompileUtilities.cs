// Stand-in for the host platform: the compile utilities. An expression is parsed and typed as the stand-in's ST
// front end (StPou) does it: numbers (16#.. too), TRUE/FALSE, strings and operators on them; a name is not known
// in the stand-in's scopes of signatures and gives an error, as any text that is no such expression does.
using System;
using System.Collections.Generic;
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
                messages = new IMessage[0];
                return new TypedExpression(pou.Statements[0].Value);
            }
            catch (FormatException e)
            {
                messages = new IMessage[] { new CompilerMessage(Severity.Error, e.Message) };
                return null;
            }
        }

        /// <summary>The typed expression: the front end's node.</summary>
        private sealed class TypedExpression : IExpression5
        {
            private readonly StPou.Node _node;

            public TypedExpression(StPou.Node node)
            {
                _node = node;
            }

            public ICompiledType Type => _node.Type;

            public IDataLocation DataLocation(IScope scope) => _node.DataLocation(scope);

            public bool IsLiteral => _node.IsLiteral;

            public ILiteralValue Literal(IScope scope) => _node.Literal(scope);

            public int ScratchOffset => _node.ScratchOffset;

            /// <summary>The stand-in's expressions name no variable of a scope.</summary>
            public IVariable GetVariable(IScope scope) => null;

            public void AddError(string stError) => _node.AddError(stError);

            public IExprementPosition Position => _node.Position;

            public override string ToString() => _node.ToString();
        }
    }
}

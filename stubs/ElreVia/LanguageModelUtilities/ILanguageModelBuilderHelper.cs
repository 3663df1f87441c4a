// Stand-in for the host platform: short forms of the language-model builder's expressions and statements.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface ILanguageModelBuilderHelper
    {
        /// <summary>The builder the expressions are made with.</summary>
        ILanguageModelBuilder6 LMB { get; }

        void Initialize(ILanguageModelBuilder6 builder, int nProjectHandle, Guid objectGuid);

        /// <summary>The variable of the name.</summary>
        IVariableExpression2 Var(string stName);

        /// <summary>The component of the variable ("a.b").</summary>
        ICompoAccessExpression Compo(string stVariable, string stComponent);

        ICompoAccessExpression Compo(IExpression left, string stComponent);

        /// <summary>The assignment "left := right;".</summary>
        IStatement Assign(IExpression left, IExpression right);

        /// <summary>A copy of the expression, to put into another place of the tree.</summary>
        IExpression Dup(IExpression expression);

        /// <summary>The operator applied to the operand.</summary>
        IExpression Op(Operator op, IExpression operand);

        /// <summary>The element of the array variable at a literal index ("a[3]").</summary>
        IExpression CreateLiteralArrayAccess(string stArrayVariable, int nIndex);
    }
}

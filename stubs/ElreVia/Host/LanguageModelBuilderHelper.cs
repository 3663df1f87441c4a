// Stand-in for the host platform: short forms of the language-model builder's expressions and statements, made
// with the builder it is initialized with.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Builds language-model expressions and statements through the builder Initialize stores, so
    /// Initialize must come first; Dup clones, and literal array accesses are made as text.
    /// </summary>
    [TypeGuid("{94FC2BD4-1B23-4CFF-B4BA-FC1AF50E67A4}")]
    public class LanguageModelBuilderHelper : ILanguageModelBuilderHelper
    {
        public ILanguageModelBuilder6 LMB { get; private set; }

        public void Initialize(ILanguageModelBuilder6 builder, int nProjectHandle, Guid objectGuid)
        {
            LMB = builder;
        }

        public IVariableExpression2 Var(string stName) => LMB.CreateVariableExpression(null, stName);

        public ICompoAccessExpression Compo(string stVariable, string stComponent) => Compo(Var(stVariable), stComponent);

        public ICompoAccessExpression Compo(IExpression left, string stComponent) => LMB.CreateCompoAccessExpression(null, left, Var(stComponent));

        public IStatement Assign(IExpression left, IExpression right) => LMB.CreateAssignmentStatement(null, left, right);

        public IExpression Dup(IExpression expression) => (IExpression)((ICloneable)expression).Clone();

        public IExpression Op(Operator op, IExpression operand) => LMB.CreateOperatorExpression(null, op, operand);

        public IExpression CreateLiteralArrayAccess(string stArrayVariable, int nIndex) =>
            new LanguageModelBuilder.Expression(string.Format("{0}[{1}]", stArrayVariable, nIndex));
    }
}

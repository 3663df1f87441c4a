// Stand-in for the host platform: an operator and its operands in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IOperatorExpression : IExpression
    {
        Operator Code { get; }

        IExpression[] Operands { get; }
    }
}

// Stand-in for the host platform: an editor factory that makes a new constant-with-optional-expression value.
namespace _3S.ElreVia.VisualElem
{
    public interface IConstantWithOptionalExpressionFactory
    {
        IConstantWithOptionalExpression CreateConstantWithOptionalExpression();
    }
}

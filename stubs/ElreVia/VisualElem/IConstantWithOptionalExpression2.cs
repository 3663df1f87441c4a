// Stand-in for the host platform: a constant-with-optional-expression value that knows which form it is edited in.
namespace _3S.ElreVia.VisualElem
{
    public interface IConstantWithOptionalExpression2 : IConstantWithOptionalExpression
    {
        ConstantWithOptionalExpressionType UsingType { get; set; }
    }
}

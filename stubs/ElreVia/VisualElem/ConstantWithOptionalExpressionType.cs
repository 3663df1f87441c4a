// Stand-in for the host platform: which of its two forms a constant-with-optional-expression property is edited in.
namespace _3S.ElreVia.VisualElem
{
    public enum ConstantWithOptionalExpressionType
    {
        Constant,
        Expression,
    }
}
